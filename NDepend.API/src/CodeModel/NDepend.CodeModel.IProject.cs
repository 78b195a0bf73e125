using System.Collections.Generic;
using NDepend.Path;

namespace NDepend.CodeModel
{
    /// <summary>
    /// Defines the Project Code Element.
    /// </summary>
    public interface IProject : ICodeElement, IUsed, ICodeElementParent, ICodeContainer, IUser, IAnnotationTarget
    {
        /// <summary>
        /// Gets the project file path.
        /// </summary>
        IAbsoluteFilePath FilePath { get; }

        /// <summary>
        /// Gets the project <see cref="T:System.Version"></see>
        /// </summary>
        /// <value>A <see cref="T:System.Version"></see></value>
        System.Version Version { get; }

        /// <summary>
        /// Gets the collection of <see cref="IImportedIssue"/> (imported from third-party tools)
        /// that impact this <see cref="IProject"/>.
        /// </summary>
        IEnumerable<IImportedIssue> ImportedIssues { get; }

        /// <summary>
        /// Nullable, so a project can have no known answer rather than a false value.
        /// </summary>
        bool? ContainsPackageDependencyCycle { get; }


        /// <summary>
        /// Gets the list of <see cref="P:NDepend.CodeModel.IProject"></see> used by this <see cref="IProject"/>.
        /// </summary>
        /// <value>An enumeration of <see cref="P:NDepend.CodeModel.IProject"></see></value>
        IEnumerable<IProject> ProjectsUsed { get; }

        /// <summary>
        /// Gets the list of <see cref="P:NDepend.CodeModel.IProject"></see> that use this <see cref="IProject"/>.
        /// </summary>
        /// <value>An enumeration of <see cref="P:NDepend.CodeModel.IProject"></see></value>
        IEnumerable<IProject> ProjectsUsingMe { get; }

        /// <summary>
        /// Gets a value indicating whether the source code of this <see cref="IProject"/> was found.
        /// </summary>
        bool SourceFound { get; }

        /// <summary>
        /// Returns false, whatever the <paramref name="scope"/>.
        /// </summary>
        bool IsInScope(string scope) => false;


        #region Optional Metrics

        /// <summary>
        /// Gets the number of types defined in this <see cref="IProject"/>.
        /// The result can be NUll if the <see cref="IProject"/> is an external <see cref="IProject"/>.
        /// </summary>
        uint? NbTypes { get; }

        /// <summary>
        /// Gets the number of packages defined in this <see cref="IProject"/>.
        /// The result can be NUll if the <see cref="IProject"/> is an external <see cref="IProject"/>.
        /// </summary>
        ushort? NbPackages { get; }

        /// <summary>
        /// <para>
        /// Gets the abstractness ratio of this <see cref="IProject"/> calculated as (#supertypes/#types).
        /// Abstractness ratio is expected to be between 0 and 1.
        /// The result can be NUll if the <see cref="IProject"/> is an external <see cref="IProject"/>.
        /// </para>
        /// </summary>
        float? Abstractness { get; }

        /// <summary>
        /// <para>Gets the Robert C. Martin's instability ratio of this <see cref="IProject"/> calculated as Ce / (Ce+Ca) with Ce the number of <see cref="IProject"/> used by this <see cref="IProject"/>
        /// and Ca the number of <see cref="IProject"/> that use this <see cref="IProject"/>.
        /// Instability ratio is expected to be between 0 and 1.        
        /// The result can be NUll if the <see cref="IProject"/> is an external <see cref="IProject"/>.
        /// </para>
        /// </summary>
        float? Instability { get; }

        /// <summary>
        /// <para>
        /// Gets the Distance from the Main Sequence DFMS metric of this <see cref="IProject"/>.
        /// To compute DFMS, NDepend first try to extract for each <see cref="IProject"/> an Abstractness and Instability pair <i>( A, I )</i>.
        /// DFMS is then defined as the absolute value of the mathematical distance between 
        /// the coordinates system first bisector 
        /// (represented by the linear equation <i>I = 1 - A</i>) and the perpendicular line that passes through the pair <i>( A, I )</i>.
        /// DFMS is expected to range from 0 to 1.        
        /// The result can be NUll if the <see cref="IProject"/> is an external <see cref="IProject"/>.
        /// </para>
        /// </summary>
        float? DistFromMainSeq { get; }


        /// <summary>
        /// <para>
        /// Gets the normalized Distance from the Main Sequence DFMS metric of this project.
        /// The non-normalized DFMS value is between 0.0 and 1.0.
        /// NormalizedDistanceFromMainLine increases the DFMS resolution expected for most of the project applications.
        /// NormalizedDistanceFromMainLine can be considered as an absolute measure of <i>balance</i> between
        /// project abstractness and project stability. The NormDistFromMainSeq metric is expected to range from 0 to 1,
        /// with 0 &#39;excellent balance&#39; and 1 &#39;worst possible balance&#39;.
        /// It means that the closer you get to 0, the closer your <i>( A, I )</i> project coordinates are far from both 
        /// zones of pain and uselessness, the closer they are to the main line.
        /// If you get closer to 1, it means that your <i>( A, I )</i> project coordinates are far from the main line; 
        /// your <i>( A, I )</i> coordinates are close to at least one border of the graph, maybe close to both.
        /// The result can be NUll if the <see cref="IProject"/> is an external <see cref="IProject"/>. 
        /// </para>        
        /// </summary>
        float? NormDistFromMainSeq { get; }

        /// <summary>
        /// <para>
        /// Relational Cohesion, or H, 
        /// is the average number of internal relationships per type.
        /// Rc = ( R + 1 ) / Nt, here R is the number of type relationships that stay between types of the <see cref="IProject"/>,
        /// and Nt is the number of types.
        /// Rc is defined by Robert Martin.
        /// </para>
        /// </summary>
        float? RelationalCohesion { get; }

        /// <summary>
        /// <para>Gets the number of types that use any type defined in this <see cref="IProject"/>.
        /// <br></br>
        /// The result can be NUll if the <see cref="IProject"/> is an external <see cref="IProject"/>.
        /// </para>
        /// </summary>
        uint? NbTypesUsingMe { get; }

        /// <summary>
        /// <para>
        /// Gets the number of types defined in other <see cref="IProject"/> that are used by this
        /// <see cref="IProject"/>.
        /// <br></br>
        /// The result can be NUll if the <see cref="IProject"/> is an external <see cref="IProject"/>.
        /// </para>
        /// </summary>
        uint? NbTypesUsed { get; }

        #endregion // (optional) Metrics
    }
}

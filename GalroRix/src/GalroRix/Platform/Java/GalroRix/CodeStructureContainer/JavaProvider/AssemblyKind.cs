/*
 * Declares seven labels for kinds of Java input, such as a jar, a build-tool project or a
 * directory, with IsNone last.
 */
namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider {
	public enum AssemblyKind { IsJar,IsEclipse,IsMaven,IsIntellij,isNetBeans,isDirectory,IsNone}
}

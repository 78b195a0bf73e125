/*
 * Describes the command-line flags the program accepts and renders them as help text, using the
 * CommandLine parsing library. The parser fills each property from the flag named in its Option
 * attribute, and GetUsage reads those same attributes back to list every flag with its help text.
 */
using CommandLine;
using CommandLine.Text;
    
namespace IxlaVel
{
    /// <summary>
    /// Every option is optional, so a flag left off the command line leaves its string property
    /// null and its bool property false.
    /// </summary>
    public class CommandOptions
    {
        [Option('a', "analyze", Required = false, HelpText = "Solution to parse.")]
        public string input { get; set; }
        [Option('d', "identifier", Required = false, HelpText = "project identifier.")]
        public string identifierOption { get; set; }
        [Option('p', "pipe", Required = false, HelpText = "Named Pipe.")]
        public string namedPipe { get; set; }
        [Option('r', "registerPAT", Required = false, HelpText = "register a PAT token to be used if the analysis is secured.")]
        public string registerPAT { get; set; }
        [Option('s', "sync", Required = false, HelpText = "Syncronize Result.")]
        public string projectToSync { get; set; }
        /// <summary>
        /// With only a long name, this flag is written as --port; its value stays text and the
        /// parser does not check it as a number.
        /// </summary>
        [Option("port", Required = false, HelpText = "IxlaVel server port.")]
        public string port { get; set; }
        [Option('k', "kind", Required = false, HelpText = "Project kind.")]
        public string kind { get; set; }
        [Option('c', "coverageFolder", Required = false, HelpText = "Coverage folder.")]
        public string coverageFolder { get; set; }
        [Option("additionalFolders", Required = false, HelpText = "additional folders.")]
        public string additionalFolders { get; set; }
        [Option('e', "excludes", Required = false, HelpText = "excludes.")]
        public string excludes { get; set; }
        [Option("pluginsFolder", Required = false, HelpText = "pluginsFolder.")]
        public string pluginsFolder { get; set; }
        [Option('t', "tag", Required = false, HelpText = "Build Tag.")]
        public string tag { get; set; }
        [Option('l', "log", Required = false, HelpText = "Traces verbosity.")]
        public string log { get; set; }
        /// <summary>
        /// Bool options act as switches: naming the flag sets them to true, with no value after it.
        /// </summary>
        [Option("ps", Required = false, HelpText = "Print all the analysis results.")]
        public bool ps { get; set; }
        [Option('m', "summary", Required = false, HelpText = "View the summary of an analysis.")]
        public string summary { get; set; }
        [Option('v', "view", Required = false, HelpText = "View on the browser the analysis result.")]
        public string view { get; set; }
        [Option("cloudAccount", Required = false, HelpText = "Cloud Account.")]
        public string cloudAccount { get; set; }
        [Option('u', "uploadSource", Required = false, HelpText = "uploadSource.")]
        public bool uploadSource { get; set; }

        public string GetUsage()
        {
            // Puts a blank line after each listed option and prefixes option names with dashes.
            var help = new HelpText
            {
                AdditionalNewLineAfterOption = true,
                AddDashesToOption = true
            };
            help.AddPreOptionsLine("Usage: lorvora --input myprojectpath --identifier myprojectkey");
            // Parses an empty argument list only to get a result typed to this class, which
            // supplies the option descriptions; the real command line plays no part.
            help.AddOptions(new Parser().ParseArguments<CommandOptions>(new string[0]));
            // HelpText converts implicitly to its rendered string.
            return help;
        }

    }
}

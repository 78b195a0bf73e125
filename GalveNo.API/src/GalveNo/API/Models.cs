/*
 * Plain data shapes: a settable class listing solution configurations, platforms and a default,
 * plus records bundling project-analysis and console-argument inputs.
 */
using System.Collections.Generic;
using System.Runtime.Versioning;
using System.Text.Json;
using GalveNo.API.CodeModel;

namespace GalveNo.API
{
    public class SolutionConfigResult
    {
        /// <summary>
        /// No initializers, so both lists stay null until assigned.
        /// </summary>
        public List<string> Configurations { get; set; }
        public List<string> Platforms { get; set; }
        public string DefaultConfig { get; set; }
    }

    public record AnalyzeProjectRequest(string projectPath, SonarQubeConfig sonarConfig, string outputFolder, bool isFullAnalysis);
    public record AnalyzeConsoleRequest(string[] args);
}

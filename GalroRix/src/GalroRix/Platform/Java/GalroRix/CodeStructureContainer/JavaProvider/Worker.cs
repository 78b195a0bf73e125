/*
 * Runs a loop that drains the analyzer's queue of source files. Each pass takes up to 100 entries
 * from GetNextFileToParse, stopping at the first null. The batch is handed to ParseFiles with this
 * worker's core index and folder, and an empty batch ends the loop.
 */
using System;

using GalroRix.Core;
using GalroRix.Core.RawDataEntity;
using System.Collections.Generic;

namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
    public class Worker
    {
        /// <summary>
        /// Volatile so that a RequestStop from another thread is seen by the loop. The flag is
        /// checked only between batches, so a ParseFiles call already running completes.
        /// </summary>
        volatile bool _shouldStop = false;
        int core;
        public NodeAssemblyAnalyzed project;
        String currentPath;

        JavaSourceAnalyzer pm;
        public Worker(int Core, JavaSourceAnalyzer projectManager, String CurrentDir)
        {
            core = Core;
            pm = projectManager;
            currentPath = CurrentDir;
        }

        public void DoWork()
        {
            while (!_shouldStop)
            {
                List<SourceDesc> listOfFile = new List<SourceDesc>();
                for (int i = 0; i < 100; i++)
                {
                    SourceDesc Source = pm.GetNextFileToParse();
                    if (Source != null)
                        listOfFile.Add(Source);
                    else
                        break;
                }
                if (listOfFile.Count > 0)
                {
                    String dir = currentPath;
                    pm.ParseFiles(listOfFile, core, dir);
                }
                else _shouldStop = true;
            }
        }
        public void RequestStop()
        {
            _shouldStop = true;
        }
    }
}

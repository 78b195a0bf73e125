/*
 * Runs an external tool once per Execute call and returns its exit code, keeping the text of one
 * output stream in the public output or error field. The constructor and property setters only
 * edit one shared ProcessStartInfo. Execute starts a new Process from it and hands the chosen
 * reader to a background thread running StreamToString through the m_outputReader or m_errorReader
 * field. Optional input text is then written, the tool gets up to a minute, and the reading thread
 * is joined before Execute returns.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Threading;

public class ProcessRunner
{
    /// <summary>
    /// Wraps one run of an external tool. Only one of stdout or stderr is captured during Execute,
    /// chosen by isoutput; the other, if redirected, is read and discarded.
    /// </summary>
    public ProcessRunner(string fileName, bool isoutput)
    {
       this.FileName = fileName;
       m_startInfo.ErrorDialog = false;
       m_startInfo.CreateNoWindow = false;
       // With UseShellExecute false the tool is started directly, which .NET requires both for
       // redirecting streams and for the EnvironmentVariables filled by SetEnvironmentVariables.
       m_startInfo.UseShellExecute = false;
       m_startInfo.RedirectStandardOutput = isoutput;
       m_startInfo.RedirectStandardError = true;
       m_startInfo.RedirectStandardInput = false;
       m_startInfo.WindowStyle = ProcessWindowStyle.Hidden;
       Arguments = "";
       m_isoutput = isoutput;
    }

    /// <summary>
    /// Captures standard output with an empty FileName, so FileName has to be set before Execute,
    /// since Process.Start rejects an empty file name.
    /// </summary>
    public ProcessRunner()
       : this(string.Empty, true)
    {
    }

    public string FileName
    {
        get { return m_startInfo.FileName; }
        set { m_startInfo.FileName = value; }
    }

    public string Arguments
    {
        get { return m_startInfo.Arguments; }
        set { m_startInfo.Arguments = value; }
    }

    public string WorkingDirectory
    {
        get { return m_startInfo.WorkingDirectory; }
        set { m_startInfo.WorkingDirectory = value; }
    }

    public string StandardInput
    {
        get { return m_standardInput; }
        set
        {
            m_standardInput = value;
            // Stdin is redirected only for non-empty text; Execute then writes this string and
            // closes the stream so the tool sees end of input.
            m_startInfo.RedirectStandardInput = !string.IsNullOrEmpty(value);
        }
    }

    public string StandardOutput
    {
        get { return m_standardOutput; }
        set
        {
            m_standardOutput = value;
            m_startInfo.RedirectStandardOutput = !string.IsNullOrEmpty(value);
        }
    }

    public string StandardError
    {
        get { return m_standardError; }
        set
        {
            m_standardError = value;
            m_startInfo.RedirectStandardError = !string.IsNullOrEmpty(value);
        }
    }

    public void SetEnvironmentVariables(StringDictionary variables)
    {
        if (variables == null)
            throw new ArgumentNullException(nameof(variables));

        // Entries are copied into the start info's environment, which starts as the current
        // process's environment: matching keys are overwritten and other keys are kept.
        StringDictionary environmentVariables = m_startInfo.EnvironmentVariables;
        foreach (System.Collections.DictionaryEntry entry in variables)
            environmentVariables[(string)entry.Key] = (string)entry.Value;
    }

    public int Execute()
    {
        // Resets the stream fields for this run; output and error are not cleared, so a second run
        // appends to the first run's text.
        Thread thread = null;
        m_inputWriter = null;
        m_errorReader = null;
        m_outputReader = null;

        try
        {
            using (Process process = new Process())
            {
                process.StartInfo = m_startInfo;

                process.Start();

                if (m_isoutput)
                {
                    m_outputReader = process.StandardOutput;
                    thread = BeginRedirect(StreamToString, "StandardOutput");
                }
                else
                {
                    m_errorReader = process.StandardError;
                    thread = BeginRedirect(StreamToString, "StandardError");
                }

                // The stream that is not captured is read asynchronously with no handler attached,
                // so its lines are dropped but its pipe keeps emptying and the tool cannot stall
                // writing to it.
                if (m_isoutput && m_startInfo.RedirectStandardError)
                    process.BeginErrorReadLine();
                else if (!m_isoutput && m_startInfo.RedirectStandardOutput)
                    process.BeginOutputReadLine();

                if (m_startInfo.RedirectStandardInput)
                {
                    m_inputWriter = process.StandardInput;
                    m_inputWriter.Write(m_standardInput);
                    m_inputWriter.Close();
                }

                // If the tool has not exited after 60000 ms, it is killed before ExitCode is read.
                if (!process.WaitForExit(60000)) // Let 1 minute for the tool to do its job
                {
                    // Kill throws InvalidOperationException if the tool exits between the timeout
                    // and this call; that is ignored, and the untimed wait below makes ExitCode
                    // readable.
                    try { process.Kill(); } catch (InvalidOperationException) { }
                    process.WaitForExit();
                }

                return process.ExitCode;
            }
        }
        finally
        {
            // Joining ensures StreamToString has reached end of stream, so the captured text is
            // complete when Execute returns or throws.
            if (thread != null)
                thread.Join();
        }
    }

    private static Thread BeginRedirect(ThreadStart threadStart, string threadname)
    {
        Thread thread = new Thread(threadStart);
        thread.IsBackground = true;
        thread.Name = threadname;
        thread.Start();
        return thread;
    }

    /// <summary>
    /// Reads until ReadLine returns null at end of stream, appending each line without its line
    /// break, so "a\nb" becomes "ab". The using block disposes the reader, and any exception is
    /// printed to the console, leaving the text read so far.
    /// </summary>
    private void StreamToString()
    {
        try
        {
            if (m_isoutput)
            {
                using (StreamReader reader = m_outputReader)
                {
                    while (true)
                    {
                        string s = reader.ReadLine();
                        if (s == null)
                            break;
                        output += s;
                    }
                }
            }
            else
            {
                using (StreamReader reader = m_errorReader)
                {
                    while (true)
                    {
                        string s = reader.ReadLine();
                        if (s == null)
                            break;
                        error += s;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
    }
    /// <summary>
    /// Filled only when isoutput is true; error is filled only when it is false.
    /// </summary>
    public string output = "";

    public string error = "";

    private ProcessStartInfo m_startInfo = new ProcessStartInfo();
    private StreamReader m_errorReader;
    private StreamReader m_outputReader;
    private StreamWriter m_inputWriter;
    private string m_standardInput;
    private string m_standardOutput;
    private string m_standardError;
    private bool m_isoutput = false;
}

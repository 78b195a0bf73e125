// Plain stand-in for PMD 7.19's command line, which is not served. Started the way
// JavaProviderImpl.RunPMDForDirectory starts PMD ("check -d <dir> -f xml -r <report> -R <rules>"),
// it checks nothing and writes a well-formed PMD XML report with no findings to the -r file.
package net.sourceforge.pmd.cli;

import java.nio.charset.StandardCharsets;
import java.nio.file.Files;
import java.nio.file.Path;
import java.time.LocalDateTime;

public class PmdCli
{
    public static void main(String[] args) throws Exception
    {
        String xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n"
            + "<pmd xmlns=\"http://pmd.sourceforge.net/report/2.0.0\" version=\"7.19.0\" timestamp=\"" + LocalDateTime.now() + "\">\n</pmd>\n";
        for (int i = 0; i + 1 < args.length; i++)
        {
            if (args[i].equals("-r") || args[i].equals("--report-file"))
            {
                Files.writeString(Path.of(args[i + 1]), xml, StandardCharsets.UTF_8);
                return;
            }
        }
        System.out.print(xml);
    }
}

using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace IxlaVel.VisualStudioExtension.Startup.PackageDisabled {
   /// <summary>
   /// Registers placeholder commands that show why the package is disabled.
   /// </summary>
   internal abstract class CommandSetUsedWhenPackageDisabledBase {
      /// <summary>
      /// The command set of the package's command table (the .vsct is not in the sources).
      /// </summary>
      internal static readonly Guid s_CommandSetGuid = new Guid("5c1d7e9a-3b2f-4a86-9d41-0e7f2a6c8b13");

      readonly IMenuCommandService m_MenuCommandService;
      readonly string m_PackageDisabledReason;

      protected CommandSetUsedWhenPackageDisabledBase(IMenuCommandService menuCommandService, string packageDisabledReason) {
         m_MenuCommandService = menuCommandService;
         m_PackageDisabledReason = packageDisabledReason;
      }

      protected void AddCommand(int cmdId, string cmdName) {
         m_MenuCommandService.AddCommand(new MenuCommand(
            (sender, e) => MessageBox.Show(m_PackageDisabledReason, cmdName, MessageBoxButtons.OK, MessageBoxIcon.Error),
            new CommandID(s_CommandSetGuid, cmdId)));
      }

      /// <summary>
      /// A dynamic menu uses the IDs from cmdId on, one for each of its nbItems items.
      /// </summary>
      protected void AddDynamicMenu(int cmdId, string cmdName, int nbItems) {
         for (var i = 0; i < nbItems; i++) {
            AddCommand(cmdId + i, cmdName);
         }
      }
   }
}

/*
 * Shows a modal information box, then opens the product web address, falling back to a named
 * browser executable when the shell launch throws Win32Exception.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace App.Networking {
  internal class AboutDialog {
    static public void ShowAboutBox() {
      MessageBox.Show(
        "Remote Connector [Build 7811]\r\n" +
        "Copyright (c) 2021 Sample Vendor Ltd. - All rights reserved.\r\n" +
        "\r\n" +
        "[Click OK to visit the product website...]\r\n",
        "About Remote Connector...",
        MessageBoxButtons.OK,
        MessageBoxIcon.Information);
      try {
        Process.Start("www.product-portal.example");
      }
      catch (System.ComponentModel.Win32Exception) {
        Process.Start("IExplore.exe","www.product-portal.example");
      }
    }
  }
}

namespace famiROM
{
  using System;
  using System.Windows.Forms;

  /// <summary>
  /// Main startup class, adapted from default desktop app with Form1. 
  /// </summary>
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      // Must run before any form is created, otherwise the framework throws
      // InvalidOperationException.
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new Form1());
    }
  }
}

/*
 * Entry point that chooses a mode from command-line switches: self-checks and screenshot previews
 * of the display options and launcher layout, an install mode, or otherwise a single launcher
 * window per user. The check modes run DisplaySettings and Launcher, write a pass marker or PNG
 * into the current directory and exit; any exception they throw ends the process. Install copies
 * the running executable into a per-user folder, closing an instance already running there, then
 * adds a desktop shortcut and starts the copy.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace CaldaZa;

static class Program
{
    /// <summary>
    /// Per-user root under local application data; Install places the launcher in its Launcher
    /// subfolder.
    /// </summary>
    public static readonly string Home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Telrinor");

    [STAThread]
    static void Main(string[] args)
    {
        ApplicationConfiguration.Initialize();
        // Round-trips every preset through a temporary file, then writes an unsupported 1×2 size
        // and expects Read to fall back to 1280×800; the temporary file is deleted even when a
        // check throws.
        if(args.Contains("--check-options")){string file=Path.Combine(Path.GetTempPath(),"telrinor-display-check-"+Guid.NewGuid().ToString("N")+".cfg");try{foreach(var size in DisplaySettings.Presets){DisplaySettings.Save(size,file);if(DisplaySettings.Read(file)!=size)throw new Exception("Auflösung nicht gespeichert.");}File.WriteAllText(file,"[display]\nwidth=1\nheight=2\n");if(DisplaySettings.Read(file)!=new Size(1280,800))throw new Exception("Ungültige Auflösung akzeptiert.");File.WriteAllText(Path.Combine(Environment.CurrentDirectory,"launcher-options-check.txt"),"LAUNCHER_OPTIONS_PASSED presets="+DisplaySettings.Presets.Length);}finally{if(File.Exists(file))File.Delete(file);}return;}
        // For each preset and three sample screen sizes, FitResolution must stay within both the
        // screen and the preset, and five sample rectangles passed through ScaledBounds must lie
        // inside the window. A real Launcher then gets each preset applied, its client size must
        // equal FitResolution against the current monitor's working area, and every child control
        // must stay inside. Finally a 1024×700 render is saved.
        if(args.Contains("--check-layout")){foreach(var size in DisplaySettings.Presets){foreach(var screen in new[]{new Size(1366,768),new Size(1920,1080),new Size(4096,2304)}){var fit=Launcher.FitResolution(size,screen,new Size(16,39));if(fit.Width>screen.Width||fit.Height>screen.Height||fit.Width>size.Width||fit.Height>size.Height)throw new Exception("Fenster passt nicht auf den Bildschirm.");}foreach(var rectangle in new[]{new[]{408,126,500,310},new[]{428,452,460,12},new[]{428,473,460,36},new[]{658,516,250,60},new[]{24,502,160,38}}){var r=Launcher.ScaledBounds(size,rectangle[0],rectangle[1],rectangle[2],rectangle[3]);if(!new Rectangle(Point.Empty,size).Contains(r))throw new Exception("Bedienelement außerhalb des Fensters.");}}using(var check=new Launcher(false,true)){foreach(var size in DisplaySettings.Presets){check.ApplyResolution(size);var expected=Launcher.FitResolution(size,Screen.FromControl(check).WorkingArea.Size,check.SizeFromClientSizeForCheck());if(check.ClientSize!=expected)throw new Exception("Fenstergröße wurde nicht übernommen.");foreach(Control child in check.Controls)if(!check.ClientRectangle.Contains(child.Bounds))throw new Exception("Bedienelement abgeschnitten.");}check.ClientSize=new Size(1024,700);check.Show();Application.DoEvents();using var bitmap=new Bitmap(check.Width,check.Height);check.DrawToBitmap(bitmap,new Rectangle(Point.Empty,bitmap.Size));bitmap.Save(Path.Combine(Environment.CurrentDirectory,"launcher-0126-layout.png"));File.WriteAllText(Path.Combine(Environment.CurrentDirectory,"launcher-layout-check.txt"),"LAUNCHER_LAYOUT_PASSED "+DisplaySettings.Presets.Length+" presets, 3 monitor sizes, controls contained, responsive rendering");return;}}
        // Captures the dialog 1.5 seconds after it is shown, then closes it, which ends
        // Application.Run.
        if(args.Contains("--preview-options")){using var dialog=new DisplayOptionsDialog();dialog.Shown+=async(_,_)=>{await Task.Delay(1500);using var bitmap=new Bitmap(dialog.Width,dialog.Height);dialog.DrawToBitmap(bitmap,new Rectangle(Point.Empty,bitmap.Size));bitmap.Save(Path.Combine(Environment.CurrentDirectory,"launcher-options-preview.png"));dialog.Close();};Application.Run(dialog);return;}
        // An executable whose name contains Setup, in any letter case, installs just as the
        // explicit switch does.
        if (args.Contains("--install") || Path.GetFileName(Environment.ProcessPath)!.Contains("Setup", StringComparison.OrdinalIgnoreCase))
        {
            try { Install(); } catch (Exception error) { MessageBox.Show(error.Message, "Installation fehlgeschlagen"); }
            return;
        }

        // The mutex is named per user in the Local namespace and held until Main returns, so a
        // second launch in the same session finds it taken and exits silently.
        using var runtimeMutex = new Mutex(true, "Local\\CaldaZa-" + Environment.UserName, out bool first);
        if (!first) return;
        var launcher = new Launcher(args.Contains("--smoke-test"), false);
        if (args.Contains("--preview"))
            launcher.Shown += async (_, _) =>
            {
                await Task.Delay(7000);
                using var bitmap = new Bitmap(launcher.Width, launcher.Height);
                launcher.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
                bitmap.Save(Path.Combine(Environment.CurrentDirectory, "launcher-preview.png"));
                launcher.Close();
            };
        Application.Run(launcher);
    }

    static void Install()
    {
        string targetDirectory = Path.Combine(Home, "Launcher"), target = Path.Combine(targetDirectory, "CaldaZa.exe");
        Directory.CreateDirectory(targetDirectory);
        if (!Path.GetFullPath(Environment.ProcessPath!).Equals(target, StringComparison.OrdinalIgnoreCase))
        {
            // Any CaldaZa process running from the install target must close within three seconds,
            // or the IOException reaches Main's message box; processes whose main module can't be
            // read throw Win32Exception and are skipped.
            foreach (Process process in Process.GetProcessesByName("CaldaZa"))
                try
                {
                    if (process.MainModule?.FileName?.Equals(target, StringComparison.OrdinalIgnoreCase) == true)
                    {
                        process.CloseMainWindow();
                        if (!process.WaitForExit(3000)) throw new IOException("Bitte den bisherigen Launcher schließen und die Installation erneut starten.");
                    }
                }
                catch (System.ComponentModel.Win32Exception) { }
            File.Copy(Environment.ProcessPath!, target, true);
        }

        // The desktop shortcut is created through the WScript.Shell COM object with late binding
        // and points at the installed copy.
        dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell")!)!;
        dynamic shortcut = shell.CreateShortcut(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "New Telrinor.lnk"));
        shortcut.TargetPath = target; shortcut.WorkingDirectory = targetDirectory; shortcut.Description = "New Telrinor starten und aktualisieren"; shortcut.Save();
        Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
    }
}

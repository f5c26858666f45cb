/*
 * Tests the launcher's command-line modes. Most run CaldaZa.exe in its own Mono process through
 * Sandbox.Run and read the result files left in its working folder. The rest call the assembly's
 * entry point in this process through Main.
 */
using System.Windows.Forms;
using Xunit;
namespace CaldaZa.Tests;

public class ProgramTests
{
 static void Main(params string[] args)=>typeof(Launcher).Assembly.EntryPoint!.Invoke(null,new object[]{args});
 /// <summary>
 /// The check mode writes its verdict to a file in its working folder, and all 20 presets must
 /// pass.
 /// </summary>
 [Fact] public void CheckOptionsPassesEveryPreset()=>Assert.Equal("LAUNCHER_OPTIONS_PASSED presets=20",File.ReadAllText(Path.Combine(Sandbox.Run("--check-options"),"launcher-options-check.txt")));
 [Fact] public void CheckLayoutPassesAndSavesItsPicture()
 {
  string folder=Sandbox.Run("--check-layout");
  Assert.StartsWith("LAUNCHER_LAYOUT_PASSED 20 presets",File.ReadAllText(Path.Combine(folder,"launcher-layout-check.txt")));Assert.True(new FileInfo(Path.Combine(folder,"launcher-0126-layout.png")).Length>0);
 }
 [Theory,InlineData("--preview","launcher-preview.png"),InlineData("--preview-options","launcher-options-preview.png")]
 public void PreviewSavesItsPictureAndCloses(string flag,string picture)=>Assert.True(new FileInfo(Path.Combine(Sandbox.Run(flag),picture)).Length>0);
 [Fact] public void SecondStartExitsWithoutWindow()
 {
  // Holding a mutex with that name for this user stands for a running launcher. The second start
  // must return within 10 s and open no Launcher.
  using var other=new Mutex(true,"Local\\CaldaZa-"+Environment.UserName);
  var start=new Thread(()=>Main()){IsBackground=true};start.Start();Assert.True(start.Join(10000));Assert.Empty(Application.OpenForms.OfType<Launcher>());
 }
 [Fact] public void InstallCopiesTheLauncherAndReportsTheShortcutFailure()
 {
  string? caption=null;
  // Set before Main because the message box blocks. The step closes the box captioned
  // "Installation fehlgeschlagen" and keeps its caption, while the copy into Home\Launcher must
  // still succeed.
  Ui.Drive(()=>{var box=Application.OpenForms.Cast<Form>().FirstOrDefault(form=>form.Text=="Installation fehlgeschlagen");box?.Close();caption=box?.Text;return box!=null;});
  Main("--install");
  Assert.Equal("Installation fehlgeschlagen",caption);Assert.True(File.Exists(Path.Combine(Program.Home,"Launcher","CaldaZa.exe")));
 }
}

/*
 * Tests the display size setting: how DisplaySettings reads and writes its file, and how the
 * launcher and DisplayOptionsDialog use it. Clean runs before and after each test, so every test
 * starts with no settings file. One test puts a folder at that path to make saving fail. Tests
 * that act inside a modal dialog schedule their step with Ui.Drive before opening it.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;
namespace CaldaZa.Tests;

public class DisplayTests:IDisposable
{
 /// <summary>
 /// The folder goes first: File.Delete throws on a path that is a directory, and the non-recursive
 /// Directory.Delete is enough because the folder left by the failed-save test is empty.
 /// </summary>
 static void Clean(){if(Directory.Exists(DisplaySettings.FilePath))Directory.Delete(DisplaySettings.FilePath);File.Delete(DisplaySettings.FilePath);}
 public DisplayTests()=>Clean();
 public void Dispose()=>Clean();
 static string Saved=>File.ReadAllText(DisplaySettings.FilePath);
 [Fact] public void ReadTakesOnlyTheDisplaySectionAndFallsBack()
 {
  // With no file, Read falls back to 1280×800.
  Assert.Equal(new Size(1280,800),DisplaySettings.Read());
  // Keys before [display] and in later sections must be ignored, and spaces around '=' are
  // accepted.
  string file=Path.Combine(Sandbox.Folder(),"options.cfg");File.WriteAllText(file,"width=1920\n[display]\nwidth = 1600\nheight=900\n[audio]\nheight=1080\n");
  Assert.Equal(new Size(1600,900),DisplaySettings.Read(file));
 }
 [Fact] public void SaveRefusesAnUnsupportedSizeAndKeepsTheOldFile()
 {
  // The rejected 1×2 save must throw before writing anything, so the 1280×720 file survives.
  DisplaySettings.Save(new Size(1280,720));Assert.Throws<ArgumentException>(()=>DisplaySettings.Save(new Size(1,2)));
  Assert.Equal("[display]\nwidth=1280\nheight=720\n",Saved);
 }
 [Fact] public void LauncherOpensAtTheSavedSizeWithItsControlsScaled()
 {
  // check=true makes OnShown return before any network access. Scale is min(1024/932, 576/600) =
  // 0.96 and left is (1024−894.72)/2 = 64.64, so the Spielen rectangle 658,516,250,60 becomes
  // 696,495 to 936,552, which is 240×57.
  DisplaySettings.Save(new Size(1024,576));using var launcher=new Launcher(false,true);
  Assert.Equal(new Size(1024,576),launcher.ClientSize);Assert.Equal(new Rectangle(696,495,240,57),Ui.Button(launcher,"Spielen").Bounds);
 }
 /// <summary>Optionen opens the dialog; the test picks 1152×648 and saves or goes back.</summary>
 [Theory,InlineData("Übernehmen",true),InlineData("Zurück",false)]
 public void OptionsDialogSavesAndResizesOrGoesBack(string button,bool saved)
 {
  using var launcher=new Launcher(false,true);launcher.Show();
  // The options click blocks in ShowDialog, so this timer step runs inside the dialog's loop. It
  // picks the third entry of the PlayButton's context menu, then presses the button under test.
  Ui.Drive(()=>{var dialog=Application.OpenForms.OfType<DisplayOptionsDialog>().FirstOrDefault();if(dialog==null)return false;dialog.Controls.OfType<PlayButton>().First().ContextMenuStrip!.Items[2].PerformClick();Ui.Button(dialog,button).PerformClick();return true;});
  Ui.Button(launcher,"Optionen").PerformClick();
  Assert.Equal(saved,File.Exists(DisplaySettings.FilePath));Assert.Equal(saved?new Size(1152,648):new Size(1280,800),launcher.ClientSize);
  if(saved)Assert.Equal("[display]\nwidth=1152\nheight=648\n",Saved);
 }
 [Fact] public void FailedSaveKeepsTheDialogOpenAndShowsWhy()
 {
  // A folder at FilePath makes the save fail. open records whether the dialog is still visible
  // after Übernehmen.
  Directory.CreateDirectory(DisplaySettings.FilePath);string? caption=null;bool open=false;
  using var dialog=new DisplayOptionsDialog();
  dialog.Shown+=(_,_)=>{Ui.Drive(()=>{var box=Application.OpenForms.Cast<Form>().FirstOrDefault(form=>form.Text=="Einstellungen konnten nicht gespeichert werden");if(box==null)return false;caption=box.Text;box.Close();return true;});Ui.Button(dialog,"Übernehmen").PerformClick();open=dialog.Visible;dialog.Close();};
  dialog.ShowDialog();
  Assert.NotNull(caption);Assert.True(open);
 }
}

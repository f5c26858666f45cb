/*
 * Runs the real launcher end to end against a local HTTP listener. The constructor serves the
 * files, points TELRINOR_SERVER at the listener, deletes any installed game and switches to a
 * fresh working folder, where the smoke test writes its marker. Run builds a Launcher with
 * check=false, so OnShown fetches news and installs for real. The tests cover a single install, an
 * unreachable server and starting the game.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;
namespace CaldaZa.Tests;

/// <summary>
/// Serves news.txt, version.txt and game.zip (the stand-in game) from a temp folder on 127.0.0.1,
/// counting the downloads of game.zip.
/// </summary>
public sealed class StartupTests:IDisposable
{
 readonly HttpListener listener=new();readonly string served=Sandbox.Folder(),game=Path.Combine(Program.Home,"Game");int downloads;
 public StartupTests()
 {
  // Binding port 0 asks the system for a free port, which is released so the listener can take it.
  var probe=new TcpListener(IPAddress.Loopback,0);probe.Start();int port=((IPEndPoint)probe.LocalEndpoint).Port;probe.Stop();
  string files=Sandbox.Folder();File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"New Telrinor.exe"),Path.Combine(files,"New Telrinor.exe"));ZipFile.CreateFromDirectory(files,Path.Combine(served,"game.zip"));
  // The trailing newline checks that the launcher trims the version to "1.2".
  File.WriteAllText(Path.Combine(served,"news.txt"),"Die Brücke von Aldmar steht wieder.");File.WriteAllText(Path.Combine(served,"version.txt"),"1.2\n");
  listener.Prefixes.Add($"http://127.0.0.1:{port}/");listener.Start();Environment.SetEnvironmentVariable("TELRINOR_SERVER",$"http://127.0.0.1:{port}");
  // game.zip requests are counted before the file is looked up. A missing file gets 404, and once
  // the listener closes GetContext throws, which ends the loop quietly.
  Task.Run(()=>{try{for(;;){var context=listener.GetContext();string file=Path.Combine(served,context.Request.Url.AbsolutePath.TrimStart('/'));if(file.EndsWith("game.zip"))downloads++;if(File.Exists(file)){byte[] data=File.ReadAllBytes(file);context.Response.ContentLength64=data.Length;context.Response.OutputStream.Write(data,0,data.Length);}else context.Response.StatusCode=404;context.Response.Close();}}catch(Exception){}});
  // The marker file is written in the current directory, so each test gets its own.
  if(Directory.Exists(game))Directory.Delete(game,true);Environment.CurrentDirectory=Sandbox.Folder();
 }
 public void Dispose()=>listener.Close();
 /// <summary>Runs the real launcher until it closes; step, where given, acts on "Spielen" while it runs.</summary>
 static (NewsBox news,Button play) Run(bool smokeTest,Func<Button,bool>? step=null){var launcher=new Launcher(smokeTest,false);var news=launcher.Controls.OfType<NewsBox>().Single();var play=Ui.Button(launcher,"Spielen");if(step!=null)Ui.Drive(()=>step(play));Application.Run(launcher);return (news,play);}
 [Fact] public void SmokeTestInstallsTheGameOnceAndLeavesItsMarker()
 {
  Assert.Equal("Die Brücke von Aldmar steht wieder.",Run(true).news.Content);
  Assert.Equal("LAUNCHER_SMOKE_PASSED version=1.2",File.ReadAllText("launcher-smoke-test.txt"));Assert.Equal("1.2",File.ReadAllText(Path.Combine(game,"version.txt")));Assert.True(File.Exists(Path.Combine(game,"New Telrinor.exe")));
  // The installed version.txt now matches the served one, so this run must skip the download, keep
  // downloads at 1 and still write the marker.
  File.Delete("launcher-smoke-test.txt");Run(true);
  Assert.Equal(1,downloads);Assert.True(File.Exists("launcher-smoke-test.txt"));
 }
 [Fact] public void UnreachableServerWithoutGameLeavesSpielenDisabled()
 {
  // With the listener closed, news and version requests both fail and no game is installed, so
  // Spielen stays disabled and no marker is written.
  listener.Close();var (news,play)=Run(true);
  Assert.False(play.Enabled);Assert.False(File.Exists("launcher-smoke-test.txt"));Assert.StartsWith("Die Nachrichten konnten nicht geladen werden",news.Content);
 }
 [Fact] public void SpielenStartsTheGameAndClosesTheLauncher()
 {
  // Clicks Spielen once enabled, which starts the game and closes the launcher. After 100 ticks
  // (about 10 s) the step closes the form itself, so Application.Run returns.
  int ticks=0;Run(false,play=>{if(play.Enabled)play.PerformClick();else if(++ticks<100)return false;else play.FindForm()!.Close();return true;});
  // The game runs as its own process, so this waits up to 10 s for started.txt.
  for(int i=0;i<100&&!File.Exists(Path.Combine(game,"started.txt"));i++)Thread.Sleep(100);
  Assert.True(File.Exists(Path.Combine(game,"started.txt")));
 }
}

using System.Diagnostics;
using Xunit;
[assembly: CollectionBehavior(DisableTestParallelization=true)]
namespace CaldaZa.Tests;

/// <summary>
/// Fresh working folders, and CaldaZa.exe run in one; test.runsettings keeps the user's folders in a temp folder.
/// </summary>
static class Sandbox
{
 public static string Folder(){string folder=Path.Combine(Path.GetTempPath(),"caldaza-tests",Guid.NewGuid().ToString("N"));Directory.CreateDirectory(folder);return folder;}
 /// <summary>Starts CaldaZa.exe under Mono in a fresh working folder and returns that folder once it exits.</summary>
 public static string Run(params string[] args)
 {
  string folder=Folder();
  using var process=Process.Start(new ProcessStartInfo("mono",$"\"{typeof(Launcher).Assembly.Location}\" {string.Join(" ",args)}"){WorkingDirectory=folder,UseShellExecute=false})!;
  Assert.True(process.WaitForExit(60000),"CaldaZa.exe did not exit by itself");Assert.Equal(0,process.ExitCode);return folder;
 }
}

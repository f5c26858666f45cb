using System.Diagnostics;
using System.Runtime.CompilerServices;
using Xunit;
[assembly: CollectionBehavior(DisableTestParallelization=true)]
namespace CaldaZa.Tests;

/// <summary>
/// Points the user's folders (Mono follows XDG_CONFIG_HOME and XDG_DATA_HOME) at a temp folder
/// before any test touches DisplaySettings.FilePath or Program.Home, and runs CaldaZa.exe in it.
/// </summary>
static class Sandbox
{
 public static readonly string Root=Path.Combine(Path.GetTempPath(),"caldaza-tests-"+Guid.NewGuid().ToString("N"));
 [ModuleInitializer] internal static void Initialize(){Directory.CreateDirectory(Root);Environment.SetEnvironmentVariable("XDG_CONFIG_HOME",Path.Combine(Root,"config"));Environment.SetEnvironmentVariable("XDG_DATA_HOME",Path.Combine(Root,"data"));}
 public static string Folder(){string folder=Path.Combine(Root,Guid.NewGuid().ToString("N"));Directory.CreateDirectory(folder);return folder;}
 /// <summary>Starts CaldaZa.exe under Mono in a fresh working folder and returns that folder once it exits.</summary>
 public static string Run(params string[] args)
 {
  string folder=Folder();
  using var process=Process.Start(new ProcessStartInfo("mono",$"\"{typeof(Launcher).Assembly.Location}\" {string.Join(" ",args)}"){WorkingDirectory=folder,UseShellExecute=false})!;
  Assert.True(process.WaitForExit(60000),"CaldaZa.exe did not exit by itself");Assert.Equal(0,process.ExitCode);return folder;
 }
}

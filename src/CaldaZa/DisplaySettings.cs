/*
 * Loads and stores the window resolution in a small INI-style file and accepts only sizes listed
 * in an embedded JSON resource.
 */
using System.Drawing;
using System.Text;
using System.Text.Json;

namespace CaldaZa;
static class DisplaySettings
{
 public static readonly string FilePath=Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),"Godot","app_userdata","Telrinor – Neue Welt","display_options.cfg");
 /// <summary>
 /// Re-reads and parses the embedded resource on every access; each entry of the resolutions array
 /// is a [width, height] pair.
 /// </summary>
 public static Size[] Presets{get{using var stream=typeof(DisplaySettings).Assembly.GetManifestResourceStream("CaldaZa.display_modes.json")!;using var json=JsonDocument.Parse(stream);return json.RootElement.GetProperty("resolutions").EnumerateArray().Select(value=>new Size(value[0].GetInt32(),value[1].GetInt32())).ToArray();}}
 public static Size Read(string? path=null)
 {
  // Only width and height keys inside the [display] section count; a missing or unreadable file
  // leaves the 1280×800 defaults in place.
  int width=1280,height=800;try{bool display=false;foreach(string line in File.ReadLines(path??FilePath)){string s=line.Trim();if(s.StartsWith('['))display=s=="[display]";else if(display){string[] p=s.Split('=',2);if(p.Length==2&&int.TryParse(p[1],out int v)){if(p[0].Trim()=="width")width=v;if(p[0].Trim()=="height")height=v;}}}}catch(IOException) {}catch(UnauthorizedAccessException) {}
  var size=new Size(width,height);return Presets.Contains(size)?size:new Size(1280,800);
 }
 /// <summary>
 /// Writes a temp file and then moves it over the target with overwrite, instead of rewriting the
 /// target in place.
 /// </summary>
 public static void Save(Size size,string? path=null){if(!Presets.Contains(size))throw new ArgumentException("Diese Auflösung wird nicht unterstützt.");path??=FilePath;Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);string temp=path+".tmp";File.WriteAllText(temp,$"[display]\nwidth={size.Width}\nheight={size.Height}\n",new UTF8Encoding(false));File.Move(temp,path,true);}
}

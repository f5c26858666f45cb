using System.Diagnostics;
using System.Drawing;
using System.IO.Compression;
using System.Net.Http;
using System.Windows.Forms;
namespace CaldaZa;

sealed class Launcher:Form
{
 readonly NewsBox news=new();
 readonly ProgressBar progress=new();
 readonly Label status=new(){ForeColor=Color.FromArgb(216,229,229)};
 readonly PlayButton play=new(){Text="Spielen"};
 readonly Button options=new(){Text="Optionen",FlatStyle=FlatStyle.Flat};
 readonly bool smokeTest,check;
 /// <summary>
 /// The update server serves news.txt, version.txt and game.zip; TELRINOR_SERVER overrides this address.
 /// </summary>
 const string DefaultServer="https://updates.telrinor.example/";
 static readonly string Game=Path.Combine(Program.Home,"Game");
 public Launcher(bool smokeTest,bool check)
 {
  this.smokeTest=smokeTest;this.check=check;
  Text="New Telrinor";StartPosition=FormStartPosition.CenterScreen;BackColor=Color.FromArgb(12,27,38);ForeColor=Color.FromArgb(233,221,188);Font=new Font("Segoe UI",10);
  // The dialog saves the new size; the launcher takes it at once, the game at its next start.
  options.Click+=(_,_)=>{using var dialog=new DisplayOptionsDialog();if(dialog.ShowDialog(this)==DialogResult.OK)ApplyResolution(DisplaySettings.Read());};
  play.Enabled=false;play.Click+=(_,_)=>{try{Process.Start(new ProcessStartInfo(Path.Combine(Game,"New Telrinor.exe")){WorkingDirectory=Game});Close();}catch(Exception error){MessageBox.Show(this,error.Message,"Spiel konnte nicht gestartet werden");}};
  Controls.AddRange(new Control[]{news,progress,status,play,options});ApplyResolution(DisplaySettings.Read());
 }
 /// <summary>
 /// The requested client size when it fits the screen with the frame, else shrunk with its aspect
 /// ratio kept until it does.
 /// </summary>
 public static Size FitResolution(Size size,Size screen,Size frame){if(size.Width+frame.Width<=screen.Width&&size.Height+frame.Height<=screen.Height)return size;float scale=Math.Max(0,Math.Min((screen.Width-frame.Width)/(float)size.Width,(screen.Height-frame.Height)/(float)size.Height));return new Size((int)(size.Width*scale),(int)(size.Height*scale));}
 /// <summary>
 /// Maps a rectangle of the 932×600 design into a client area of size, scaled uniformly by the
 /// smaller ratio and centred; edges are rounded down, so it never leaves the client area.
 /// </summary>
 public static Rectangle ScaledBounds(Size size,int x,int y,int width,int height){float scale=DesignScale(size),left=(size.Width-932*scale)/2,top=(size.Height-600*scale)/2;return Rectangle.FromLTRB((int)(left+x*scale),(int)(top+y*scale),(int)(left+(x+width)*scale),(int)(top+(y+height)*scale));}
 static float DesignScale(Size size)=>Math.Min(size.Width/932f,size.Height/600f);
 public void ApplyResolution(Size size)=>ClientSize=FitResolution(size,Screen.FromControl(this).WorkingArea.Size,SizeFromClientSizeForCheck());
 public Size SizeFromClientSizeForCheck()=>SizeFromClientSize(Size.Empty);
 /// <summary>
 /// Loads the news, then brings the game up to date: a new version is downloaded and extracted beside
 /// the game, which it replaces only once complete. An installed game stays playable when this fails.
 /// </summary>
 protected override async void OnShown(EventArgs e)
 {
  base.OnShown(e);if(check)return;
  using var http=new HttpClient{BaseAddress=new Uri((Environment.GetEnvironmentVariable("TELRINOR_SERVER")??DefaultServer).TrimEnd('/')+"/")};
  try{news.Content=await http.GetStringAsync("news.txt");}catch(Exception){news.Content="Die Nachrichten konnten nicht geladen werden. Der Update-Server ist nicht erreichbar.";}
  string versionFile=Path.Combine(Game,"version.txt");string? installed=File.Exists(versionFile)?File.ReadAllText(versionFile).Trim():null;
  try
  {
   status.Text="Suche nach Updates …";string version=(await http.GetStringAsync("version.txt")).Trim(),zip=Game+".zip.tmp",temp=Game+".tmp";
   if(version!=installed)
   {
    Directory.CreateDirectory(Program.Home);using(var response=await http.GetAsync("game.zip",HttpCompletionOption.ResponseHeadersRead)){response.EnsureSuccessStatusCode();long length=response.Content.Headers.ContentLength??0,done=0;using var source=await response.Content.ReadAsStreamAsync();using var target=File.Create(zip);var buffer=new byte[81920];for(int n;(n=await source.ReadAsync(buffer,0,buffer.Length))>0;){await target.WriteAsync(buffer,0,n);done+=n;progress.Value=length>0?(int)(done*100/length):0;status.Text=$"Version {version} wird geladen: {done/1048576.0:0.0} von {length/1048576.0:0.0} MB";}}
    status.Text=$"Version {version} wird installiert …";if(Directory.Exists(temp))Directory.Delete(temp,true);await Task.Run(()=>ZipFile.ExtractToDirectory(zip,temp));File.WriteAllText(Path.Combine(temp,"version.txt"),version);File.Delete(zip);
    if(Directory.Exists(Game))Directory.Delete(Game,true);Directory.Move(temp,Game);installed=version;
   }
   progress.Value=100;status.Text=$"New Telrinor {installed} ist bereit.";
  }
  catch(Exception error){status.Text=installed==null?"Update fehlgeschlagen: "+error.Message:$"Update fehlgeschlagen – die installierte Version {installed} kann gespielt werden.";}
  play.Enabled=installed!=null;
  // The smoke test never starts the game: it leaves its marker when the game is ready and closes.
  if(smokeTest){if(installed!=null)File.WriteAllText(Path.Combine(Environment.CurrentDirectory,"launcher-smoke-test.txt"),"LAUNCHER_SMOKE_PASSED version="+installed);Close();}
 }
 protected override void OnResize(EventArgs e)
 {
  base.OnResize(e);var size=ClientSize;news.VisualScale=DesignScale(size);
  news.Bounds=ScaledBounds(size,408,126,500,310);progress.Bounds=ScaledBounds(size,428,452,460,12);status.Bounds=ScaledBounds(size,428,473,460,36);play.Bounds=ScaledBounds(size,658,516,250,60);options.Bounds=ScaledBounds(size,24,502,160,38);
 }
}

using System.Drawing;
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
 public Launcher(bool smokeTest,bool check)
 {
  this.smokeTest=smokeTest;this.check=check;
  Text="New Telrinor";StartPosition=FormStartPosition.CenterScreen;BackColor=Color.FromArgb(12,27,38);ForeColor=Color.FromArgb(233,221,188);Font=new Font("Segoe UI",10);
  // The dialog saves the new size; the launcher takes it at once, the game at its next start.
  options.Click+=(_,_)=>{using var dialog=new DisplayOptionsDialog();if(dialog.ShowDialog(this)==DialogResult.OK)ApplyResolution(DisplaySettings.Read());};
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
 public static Rectangle ScaledBounds(Size size,int x,int y,int width,int height){float scale=Scale(size),left=(size.Width-932*scale)/2,top=(size.Height-600*scale)/2;return Rectangle.FromLTRB((int)(left+x*scale),(int)(top+y*scale),(int)(left+(x+width)*scale),(int)(top+(y+height)*scale));}
 static float Scale(Size size)=>Math.Min(size.Width/932f,size.Height/600f);
 public void ApplyResolution(Size size)=>ClientSize=FitResolution(size,Screen.FromControl(this).WorkingArea.Size,SizeFromClientSize(Size.Empty));
 public Size SizeFromClientSizeForCheck()=>SizeFromClientSize(Size.Empty);
 protected override void OnResize(EventArgs e)
 {
  base.OnResize(e);var size=ClientSize;news.VisualScale=Scale(size);
  news.Bounds=ScaledBounds(size,408,126,500,310);progress.Bounds=ScaledBounds(size,428,452,460,12);status.Bounds=ScaledBounds(size,428,473,460,36);play.Bounds=ScaledBounds(size,658,516,250,60);options.Bounds=ScaledBounds(size,24,502,160,38);
 }
}

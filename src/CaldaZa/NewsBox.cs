/*
 * Draws a scrollable text panel under a fixed heading, clipping the body to a viewport and drawing
 * a scrollbar thumb sized to the visible share of the text. Painting measures the wrapped text
 * height into total and clamps offset, so the wheel, drag and key handlers work from the last
 * paint's measurements through Maximum.
 */
using System.Drawing;using System.Windows.Forms;
namespace CaldaZa;
sealed class NewsBox:Control{
 /// <summary>
 /// The thumb height is the viewport times the visible fraction, at least 28 scaled pixels: with
 /// View 200 and total 800 it is 200*0.25=50, and its top moves through View-h in proportion to
 /// offset/Maximum.
 /// </summary>
 float offset,total;float Pad(float value)=>value*VisualScale;public float VisualScale{get;set;}=1f;public string Content{get=>content;set{content=value;offset=0;Invalidate();}}string content="Die neuesten Nachrichten werden geladen …";float View=>Height-Pad(75);float Maximum=>Math.Max(0,total-View);public NewsBox(){SetStyle(ControlStyles.OptimizedDoubleBuffer|ControlStyles.ResizeRedraw|ControlStyles.UserPaint,true);BackColor=Color.FromArgb(12,27,38);Font=new("Segoe UI",10);TabStop=true;Cursor=Cursors.Default;}protected override void OnPaint(PaintEventArgs e){var g=e.Graphics;g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;g.Clear(BackColor);using var line=new Pen(Color.FromArgb(119,112,83));g.DrawRectangle(line,0,0,Width-1,Height-1);using var heading=new SolidBrush(Color.FromArgb(231,205,146));using var text=new SolidBrush(Color.FromArgb(216,229,229));using var f=new Font("Georgia",14*VisualScale,FontStyle.Bold);g.DrawString("CHRONIK DER WELT",f,heading,Pad(22),Pad(17));g.DrawLine(line,Pad(22),Pad(49),Width-Pad(24),Pad(49));total=g.MeasureString(content,Font,(int)(Width-Pad(65))).Height;offset=Math.Clamp(offset,0,Maximum);var state=g.Save();g.SetClip(new RectangleF(Pad(22),Pad(60),Width-Pad(65),View));g.DrawString(content,Font,text,new RectangleF(Pad(22),Pad(60)-offset,Width-Pad(65),total+5));g.Restore(state);using var track=new Pen(Color.FromArgb(52,72,80),3);g.DrawLine(track,Width-Pad(17),Pad(62),Width-Pad(17),Height-Pad(16));float h=Math.Max(Pad(28),View*Math.Min(1,View/Math.Max(1,total))),y=Pad(62)+(View-h)*(Maximum==0?0:offset/Maximum);using var thumb=new SolidBrush(Color.FromArgb(194,168,112));g.FillRectangle(thumb,Width-Pad(20),y,Pad(6),h);
}
/// <summary>
/// Each 120-unit wheel notch scrolls 54 pixels, and a positive delta (wheel up) lowers offset
/// toward the top.
/// </summary>
protected override void OnMouseWheel(MouseEventArgs e){offset=Math.Clamp(offset-e.Delta/120f*54,0,Maximum);Invalidate();base.OnMouseWheel(e);}
/// <summary>
/// Dragging starts only within 32 pixels of the right edge and scales mouse travel by total/View,
/// so with text four times the viewport each pixel moved scrolls four; the arrow and page keys both
/// step 70 pixels.
/// </summary>
bool dragging;int dragY;float dragOffset;protected override void OnMouseDown(MouseEventArgs e){Focus();if(e.X>Width-32){dragging=true;Capture=true;dragY=e.Y;dragOffset=offset;}base.OnMouseDown(e);}protected override void OnMouseMove(MouseEventArgs e){if(dragging){offset=Math.Clamp(dragOffset+(e.Y-dragY)*Math.Max(1,total)/View,0,Maximum);Invalidate();}base.OnMouseMove(e);}protected override void OnMouseUp(MouseEventArgs e){dragging=false;Capture=false;base.OnMouseUp(e);}protected override void OnKeyDown(KeyEventArgs e){if(e.KeyCode is Keys.Down or Keys.PageDown)offset=Math.Min(Maximum,offset+70);if(e.KeyCode is Keys.Up or Keys.PageUp)offset=Math.Max(0,offset-70);Invalidate();base.OnKeyDown(e);}
}

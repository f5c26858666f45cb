/*
 * Tests NewsBox scrolling by calling its protected input handlers through reflection and reading
 * its private offset field. Thirty repeated paragraphs make the content far taller than the
 * 500×310 box, so there is room to scroll both ways.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
namespace CaldaZa.Tests;

public class NewsBoxTests
{
 readonly NewsBox box=new(){Size=new Size(500,310),Content=string.Join("\n\n",Enumerable.Repeat("Die Brücke von Aldmar steht wieder, und die Händler kehren zurück.",30))};
 float Offset=>(float)typeof(NewsBox).GetField("offset",BindingFlags.NonPublic|BindingFlags.Instance)!.GetValue(box);
 void Send(string handler,EventArgs e)=>typeof(NewsBox).GetMethod(handler,BindingFlags.NonPublic|BindingFlags.Instance)!.Invoke(box,new object[]{e});
 /// <summary>
 /// xUnit builds a new box for each test, and the box is drawn once into a bitmap before any input
 /// is sent.
 /// </summary>
 public NewsBoxTests(){using var bitmap=new Bitmap(500,310);box.DrawToBitmap(bitmap,new Rectangle(0,0,500,310));}
 [Fact] public void WheelAndKeysStopAtTopAndBottom()
 {
  // One wheel notch down moves 54 and PageDown 70 more, reaching 124. Huge wheel deltas clamp at
  // the bottom and at 0, and Down at the bottom leaves the offset unchanged.
  Send("OnMouseWheel",new MouseEventArgs(MouseButtons.None,0,0,0,-120));Assert.Equal(54,Offset);
  Send("OnKeyDown",new KeyEventArgs(Keys.PageDown));Assert.Equal(124,Offset);
  Send("OnMouseWheel",new MouseEventArgs(MouseButtons.None,0,0,0,-120000));float bottom=Offset;Assert.True(bottom>124);
  Send("OnKeyDown",new KeyEventArgs(Keys.Down));Assert.Equal(bottom,Offset);
  Send("OnKeyDown",new KeyEventArgs(Keys.Up));Assert.Equal(bottom-70,Offset);
  Send("OnMouseWheel",new MouseEventArgs(MouseButtons.None,0,0,0,120000));Assert.Equal(0,Offset);
 }
 [Fact] public void DraggingTheThumbScrollsByContentPerView()
 {
  // Dragging from x=100, inside the text, must not scroll. Dragging from x=490, near the right
  // edge, moves the thumb, and a 10-pixel drag must move the offset by more than 10. After
  // release, moving the mouse with no button held changes nothing.
  Send("OnMouseDown",new MouseEventArgs(MouseButtons.Left,1,100,100,0));Send("OnMouseMove",new MouseEventArgs(MouseButtons.Left,0,100,110,0));Assert.Equal(0,Offset);Send("OnMouseUp",new MouseEventArgs(MouseButtons.Left,1,100,110,0));
  Send("OnMouseDown",new MouseEventArgs(MouseButtons.Left,1,490,100,0));Send("OnMouseMove",new MouseEventArgs(MouseButtons.Left,0,490,110,0));float step=Offset;Assert.True(step>10);
  Send("OnMouseMove",new MouseEventArgs(MouseButtons.Left,0,490,100000,0));float bottom=Offset;Send("OnMouseUp",new MouseEventArgs(MouseButtons.Left,1,490,100000,0));
  Send("OnMouseMove",new MouseEventArgs(MouseButtons.None,0,490,0,0));Assert.Equal(bottom,Offset);Assert.True(bottom>step);
 }
}

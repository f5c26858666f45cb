using System.Windows.Forms;
namespace CaldaZa.Tests;

static class Ui
{
 /// <summary>Calls step on a WinForms timer until it returns true, so a test can act inside a modal loop.</summary>
 public static void Drive(Func<bool> step){var timer=new System.Windows.Forms.Timer{Interval=100};timer.Tick+=(_,_)=>{if(step()){timer.Stop();timer.Dispose();}};timer.Start();}
 public static Button Button(Control parent,string text)=>parent.Controls.OfType<Button>().Single(button=>button.Text==text);
}

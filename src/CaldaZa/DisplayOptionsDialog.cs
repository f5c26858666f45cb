/*
 * Modal dialog that lets the player pick one of the embedded resolution presets and saves the
 * choice through DisplaySettings. The constructor maps the saved size to an index in the preset
 * array and builds a context menu whose items change that index. The resolution button shows the
 * current choice and opens the menu below itself. A successful save closes the dialog with OK; a
 * failed save shows the error and keeps the dialog open.
 */
using System.Drawing;
using System.Windows.Forms;
namespace CaldaZa;

sealed class DisplayOptionsDialog:Form
{
 readonly PlayButton resolution=new(){Location=new Point(28,92),Size=new Size(390,42)};
 /// <summary>
 /// Fetched once, so the selected index and the menu items all refer to the same array for the
 /// dialog's lifetime.
 /// </summary>
 readonly Size[] presets=DisplaySettings.Presets;
 int selected;
 public DisplayOptionsDialog()
 {
  Text="New Telrinor · Optionen";ClientSize=new Size(450,285);FormBorderStyle=FormBorderStyle.FixedDialog;MaximizeBox=false;MinimizeBox=false;StartPosition=FormStartPosition.CenterParent;BackColor=Color.FromArgb(12,27,38);ForeColor=Color.FromArgb(233,221,188);Font=new Font("Segoe UI",10);
  Controls.Add(new Label{Text="FENSTER & SPIEL",UseMnemonic=false,Font=new Font("Georgia",16,FontStyle.Bold),ForeColor=Color.FromArgb(242,213,151),Location=new Point(26,28),AutoSize=true});
  // A saved size that is not in presets gives IndexOf -1, which Math.Max turns into 0, the first
  // preset.
  Size current=DisplaySettings.Read();selected=Math.Max(0,Array.IndexOf(presets,current));UpdateResolutionText();
  var choices=new ContextMenuStrip{BackColor=Color.FromArgb(15,35,45),ForeColor=Color.FromArgb(240,225,190),ShowImageMargin=false};
  // The loop variable is copied into i on each pass, so each click handler selects its own index
  // rather than the value the loop ends on.
  for(int index=0;index<presets.Length;index++){int i=index;var size=presets[i];var item=new ToolStripMenuItem($"{size.Width} × {size.Height}{(size.Width==3840?" · 4K UHD":"")}");item.Click+=(_,_)=>{selected=i;UpdateResolutionText();};choices.Items.Add(item);}
  resolution.ContextMenuStrip=choices;resolution.Click+=(_,_)=>choices.Show(resolution,new Point(0,resolution.Height));Controls.Add(resolution);
  Controls.Add(new Label{Text="Launcher sofort, Spiel beim nächsten Start.\nGroße Fenster werden an deinen Bildschirm angepasst.",Location=new Point(28,143),Size=new Size(395,48)});
  var save=new PlayButton{Text="Übernehmen",Location=new Point(225,215),Size=new Size(195,44)};save.Click+=(_,_)=>{try{DisplaySettings.Save(presets[selected]);DialogResult=DialogResult.OK;Close();}catch(Exception ex){MessageBox.Show(this,ex.Message,"Einstellungen konnten nicht gespeichert werden");}};
  var cancel=new Button{Text="Zurück",DialogResult=DialogResult.Cancel,Location=new Point(28,221),Size=new Size(130,32),FlatStyle=FlatStyle.Flat};
  Controls.Add(save);Controls.Add(cancel);AcceptButton=save;CancelButton=cancel;
 }
 /// <summary>
 /// Uses the same label format as the menu items, with a dropdown arrow added.
 /// </summary>
 void UpdateResolutionText(){var size=presets[selected];resolution.Text=$"{size.Width} × {size.Height}{(size.Width==3840?" · 4K UHD":"")}   ▾";}
}

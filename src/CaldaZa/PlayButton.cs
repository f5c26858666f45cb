using System.Drawing;using System.Windows.Forms;
namespace CaldaZa;
/// <summary>
/// The gold call-to-action button of the launcher and the options dialog.
/// </summary>
sealed class PlayButton:Button{public PlayButton(){FlatStyle=FlatStyle.Flat;FlatAppearance.BorderColor=Color.FromArgb(242,213,151);BackColor=Color.FromArgb(194,168,112);ForeColor=Color.FromArgb(12,27,38);Font=new Font("Georgia",12,FontStyle.Bold);Cursor=Cursors.Hand;}}

/*
 * Two mutable static strings hold state that any code in this assembly can read or overwrite.
 */
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Text;
namespace BRITETO.Printer
{
    internal class GlobalVar
    {
        public GlobalVar()
        {
        }
        public static string CheckCRC_Type = "";
        public static string CheckCRC_txtWorkNo = ""; //工單單號

    }


}

/*
 * Declares three delegate types that each take one string and return nothing.
 */
using System.Windows.Forms;

namespace Melveto.WCSComponents
{
    delegate void TopLeftAddictionalHeaderTextCallBack(string Text);
    delegate void TopLeftHeaderTextCallBack(string Text);
    delegate void TopRightHeaderLetterCallBack(string Text);
}

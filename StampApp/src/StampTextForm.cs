/*
 * Empty class with only a no-argument constructor; it holds no state.
 */
using System.Windows.Forms;

namespace StampApp
{
    class StampTextForm
    {
        public StampTextForm()
        {
        }
    }
}

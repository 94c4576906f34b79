/*
 * Declares an empty class whose one constructor takes no arguments and does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Shell;

namespace Cryp2pass
{
    public class Crypt
    {
        public Crypt()
        {
            
        }
    }
}

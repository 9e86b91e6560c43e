using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace JalbeTro
{   
}

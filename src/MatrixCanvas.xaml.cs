/*
 * Code-behind for a user control whose constructor only loads the content defined in its XAML
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PreViewControl
{
    /// <summary>
    /// MatrixCanvas.xaml 的交互逻辑
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        public UserControl1()
        {
            this.InitializeComponent();
        }
    }
}

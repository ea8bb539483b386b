/*
 * A bare templated control whose only behavior is having its default style looked up by its own
 * type.
 */
namespace Microsoft
{
    #region

    using System.Windows;
    using System.Windows.Controls;

    #endregion

    public class TemplatedControl1 : Control
    {
        public TemplatedControl1()
        {
            this.DefaultStyleKey = typeof(TemplatedControl1);
        }
    }
}

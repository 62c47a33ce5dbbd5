using System;
using System.Drawing;
using System.Linq;
using Microsoft.Xna.Framework.Design;
using System.Runtime;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using ToMapEditor.Selectable;
using System.ComponentModel;
using System.Security.Permissions;

namespace ToMapEditor.Forms
{
    /// <summary>
    /// Disables the standard-values list so the property grid offers no fixed colour list for these
    /// properties.
    /// </summary>
    public class MyColorConverter : Microsoft.Xna.Framework.Design.ColorConverter
    {
        /// <summary>
        /// Gets a value indicating whether this object supports a standard set of values 
        /// that can be picked from a list using the specified context.
		/// False because we use the textfield editor in XNA/mgcb
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }

	[PermissionSetAttribute(SecurityAction.Demand, Name = "FullTrust")]
	public class ToMapColorPickerUIEditor : ColorEditor
	{
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false; //change this if you want to display a color
		}
		//this function enables the usage of a dropdown or a dialog.
		//since it is clearer, I choose to use a dialog here
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
		/// <summary>
		/// Shows the shared picker as a modal dialog; returns the picked colour on OK, otherwise
		/// the incoming colour unchanged.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			//if the value is null, we replace it by white so the colorpicker shows a value
			if (value == null)
				value = System.Drawing.Color.White;

			// Values that are not System.Drawing.Color are handed back untouched, so the picker is
			// never opened for them.
			if (value.GetType() != typeof(System.Drawing.Color))
				return value;

			Color returnValue = (System.Drawing.Color)value;
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)
				provider.GetService(typeof(IWindowsFormsEditorService));

			if (edSvc != null)
			{
                ToMapColorPicker.Instance.m_color = (Color)value;
                // The shared picker instance keeps its owner list between calls, so it is cleared
                // before each edit.
                ToMapColorPicker.Instance.m_owner.Clear();
                // With a multi-selection the grid passes an array; only the drawable entries are
                // collected as owners.
                Selectable.Selectable[] selecteds = context.Instance as Selectable.Selectable[];
                if (selecteds != null)
                {
                    for (int i = 0; i < selecteds.Count(); i++)
                    {
                        DrawableSelectable drawable = selecteds[i] as DrawableSelectable;
                        if (drawable != null)
                            ToMapColorPicker.Instance.m_owner.Add(drawable);
                    }
                }
                else
                {
                    DrawableSelectable drawable = context.Instance as DrawableSelectable;
                    if (drawable != null)
                        ToMapColorPicker.Instance.m_owner.Add(drawable);
                }
				// The owner list must be filled before this call so the dialog knows which objects
				// it edits.
				DialogResult res = edSvc.ShowDialog(ToMapColorPicker.Instance);
				if (res == DialogResult.OK)
					return returnValue = ToMapColorPicker.Instance.m_color;
			}

			return returnValue;
		}
	}
}

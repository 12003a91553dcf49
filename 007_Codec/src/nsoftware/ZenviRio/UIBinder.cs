/*
 * Two-way binding between Windows Forms controls and named values in an IUIData source. Each
 * AddBind call creates a BinderItem that identifies the control kind and copies the stored value
 * into the control. The item then subscribes to the control's change events, so every edit is
 * written back with SetData. The binder keeps every item in a list and never removes one.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using App.Networking;

namespace nsoftware.ZenviRio
{
    public class UIBinder
    {
        public class BinderItem
        {
            /// <summary>
            /// The supported control kinds; getComponentType rejects anything else.
            /// </summary>
            private const int COMPONENT_TEXTBOX = 0;
            private const int COMPONENT_NUMERICUPDOWN = 1;
            private const int COMPONENT_CHECKBOX = 2;
            private const int COMPONENT_COMBOBOX = 3;

            private Component m_Component = null;
            private IUIData m_DataSource = null;
            private string m_DataName = "";
            int m_ComponentType = COMPONENT_TEXTBOX;
            /// <summary>
            /// The kind must be known before loading, and loading runs before bind, so filling the
            /// control does not trigger a write back to the data source.
            /// </summary>
            public BinderItem(Component component, IUIData dataSource, string dataName)
            {
                m_Component = component;
                m_DataSource = dataSource;
                m_DataName = dataName;
                getComponentType();
                loadDataToComponent();
                bind();
            }

            private void getComponentType()
            {
                if (m_Component is TextBox)
                {
                    m_ComponentType = COMPONENT_TEXTBOX;
                }
                else if (m_Component is NumericUpDown)
                {
                    m_ComponentType = COMPONENT_NUMERICUPDOWN;
                }
                else if (m_Component is CheckBox)
                {
                    m_ComponentType = COMPONENT_CHECKBOX;
                }
                else if (m_Component is ComboBox)
                {
                    m_ComponentType = COMPONENT_COMBOBOX;
                }
                else throw new NotSupportedException("The component is not supported.");
            }

            /// <summary>
            /// Any failure is swallowed and leaves the control unchanged, such as a wrong value
            /// type or a number outside the NumericUpDown range. For a text box, a non-string value
            /// becomes null and shows as empty text. A combo box needs an int index, so 2 selects
            /// the third item.
            /// </summary>
            private void loadDataToComponent()
            {
                try
                {
                    switch (m_ComponentType)
                    {
                        case COMPONENT_TEXTBOX:
                            ((TextBox)m_Component).Text = m_DataSource.GetData(m_DataName) as string;
                            break;
                        case COMPONENT_NUMERICUPDOWN:
                            ((NumericUpDown)m_Component).Value = ((IConvertible)m_DataSource.GetData(m_DataName)).ToDecimal(null);
                            break;
                        case COMPONENT_CHECKBOX:
                            ((CheckBox)m_Component).Checked = (bool)m_DataSource.GetData(m_DataName);
                            break;
                        case COMPONENT_COMBOBOX:
                            ((ComboBox)m_Component).SelectedIndex = (int)m_DataSource.GetData(m_DataName);
                            break;
                    }
                }
                catch (Exception) { }
            }

            /// <summary>
            /// Stores the text as a string, the checked state as a bool and the selected index as
            /// an int, which is -1 when the combo box has no selection.
            /// </summary>
            private void saveDataToDataSource()
            {
                switch (m_ComponentType)
                {
                    case COMPONENT_TEXTBOX:
                        m_DataSource.SetData(m_DataName, ((TextBox)m_Component).Text);
                        break;
                    case COMPONENT_NUMERICUPDOWN:
                        // This stores a decimal, which loading converts back to the control's
                        // value.
                        m_DataSource.SetData(m_DataName, ((NumericUpDown)m_Component).Value);
                        break;
                    case COMPONENT_CHECKBOX:
                        m_DataSource.SetData(m_DataName, ((CheckBox)m_Component).Checked);
                        break;
                    case COMPONENT_COMBOBOX:
                        m_DataSource.SetData(m_DataName, ((ComboBox)m_Component).SelectedIndex);
                        break;
                }
            }

            /// <summary>
            /// Attaches one save handler per kind. A NumericUpDown also gets a text handler, so
            /// typed input is stored before the control commits it.
            /// </summary>
            private void bind()
            {
                switch (m_ComponentType)
                {
                    case COMPONENT_TEXTBOX:
                        ((TextBox)m_Component).TextChanged += new EventHandler(BinderItem_TextChanged);
                        break;
                    case COMPONENT_NUMERICUPDOWN:
                        ((NumericUpDown)m_Component).ValueChanged += new EventHandler(BinderItem_ValueChanged);
                        ((NumericUpDown)m_Component).TextChanged += new EventHandler(BinderItem_Number_TextChanged);
                        break;
                    case COMPONENT_CHECKBOX:
                        ((CheckBox)m_Component).CheckedChanged += new EventHandler(BinderItem_CheckedChanged);
                        break;
                    case COMPONENT_COMBOBOX:
                        ((ComboBox)m_Component).SelectedIndexChanged += new EventHandler(BinderItem_SelectedIndexChanged);
                        break;
                }
            }

            /// <summary>
            /// Each removal uses a new delegate for the same method on this item, which equals the
            /// one added in bind and so detaches it.
            /// </summary>
            private void unbind()
            {
                switch (m_ComponentType)
                {
                    case COMPONENT_TEXTBOX:
                        ((TextBox)m_Component).TextChanged -= new EventHandler(BinderItem_TextChanged);
                        break;
                    case COMPONENT_NUMERICUPDOWN:
                        ((NumericUpDown)m_Component).ValueChanged -= new EventHandler(BinderItem_ValueChanged);
                        break;
                    case COMPONENT_CHECKBOX:
                        ((CheckBox)m_Component).CheckedChanged -= new EventHandler(BinderItem_CheckedChanged);
                        break;
                    case COMPONENT_COMBOBOX:
                        ((ComboBox)m_Component).SelectedIndexChanged -= new EventHandler(BinderItem_SelectedIndexChanged);
                        break;
                }
            }

            #region HandleUIEvent
            private void BinderItem_SelectedIndexChanged(object sender, EventArgs e)
            {
                saveDataToDataSource();
            }

            private void BinderItem_CheckedChanged(object sender, EventArgs e)
            {
                saveDataToDataSource();
            }

            private void BinderItem_ValueChanged(object sender, EventArgs e)
            {
                saveDataToDataSource();
            }

            private void BinderItem_TextChanged(object sender, EventArgs e)
            {
                saveDataToDataSource();
            }

            /// <summary>
            /// When the typed text parses as a decimal in the current culture and differs from
            /// Value, Value is set, which raises ValueChanged. The save is also called directly, so
            /// the data source can be written twice. A value outside Minimum and Maximum throws and
            /// is ignored: typing 150 with Maximum 100 leaves both Value and the stored data as
            /// they were.
            /// </summary>
            private void BinderItem_Number_TextChanged(object sender, EventArgs e)
            {
                decimal val = 0;
                if (decimal.TryParse(((NumericUpDown)m_Component).Text, out val))
                {
                    if (!((NumericUpDown)m_Component).Value.Equals(val))
                    {
                        try
                        {
                            ((NumericUpDown)m_Component).Value = val;
                            BinderItem_ValueChanged(sender, e);
                        }
                        catch (Exception) { }
                    }
                }
            }
            #endregion
        }

        internal sealed class Payload
        {
            internal byte[] Bytes;
            internal long Handle;

            internal Payload()
            {
            }
        }

        /// <summary>
        /// Holds every created item so each bound control stays wired to its data source.
        /// </summary>
        private List<BinderItem> m_BindItems = new List<BinderItem>();

        #region Default control binder
        /// <summary>
        /// For a control other than TextBox, NumericUpDown, CheckBox or ComboBox, the BinderItem
        /// constructor throws NotSupportedException and nothing is added.
        /// </summary>
        public void AddBind(IUIData dataSource, string dataName, Component component)
        {
            m_BindItems.Add(new BinderItem(component, dataSource, dataName));
        }
        #endregion
    }
}

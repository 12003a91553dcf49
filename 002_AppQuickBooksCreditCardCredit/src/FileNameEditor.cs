/*
 * Supplies design-time helpers for a property grid of connection settings. A string converter
 * offers a drop-down of choices read from a StandardValuesAttribute on the edited property. An
 * expandable converter orders child properties by a fixed list unless the grid is in alphabetical
 * mode. Two modal editors pick a file name or a folder path, and FlagAttribute is a member-less
 * marker.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
namespace App.QuickBooks.CreditCardCredit {
	/// <summary>
	/// Treats every value as a string: conversion to and from any type is reported as possible, and
	/// both directions return the value cast with as, so a non-string value becomes null.
	/// </summary>
	internal class DelimitedValuesConverter : TypeConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context,Type destinationType) {
			bool result=true;
			return result;
		}
		public override bool CanConvertFrom(ITypeDescriptorContext context,Type sourceType) {
			bool result=true;
			return result;
		}
		public override object ConvertTo(ITypeDescriptorContext context,CultureInfo culture,object value,Type destinationType) {
			object result=(value as string);
			return result;
		}
		public override object ConvertFrom(ITypeDescriptorContext context,CultureInfo culture,object value) {
			object result=(value as string);
			return result;
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			bool result=true;
			return result;
		}
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			// Looks up the attribute on the property being edited; a value list of "A,B" yields
			// the choices "A" and "B", and entries are not trimmed, so "A, B" gives "A" and " B".
			StandardValuesAttribute attribute=(StandardValuesAttribute)(context.PropertyDescriptor.Attributes[typeof(StandardValuesAttribute)]);
			TypeConverter.StandardValuesCollection values;
			if(attribute!=null) {
				string valueList=attribute.GetValueList();
				values=new TypeConverter.StandardValuesCollection(valueList.Split(','));
			}
			else {
				values=base.GetStandardValues(context);
			}
			return values;
		}
	}
	internal class SortedPropertyConverter : ExpandableObjectConverter {
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			bool result=true;
			return result;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,object value,Attribute[] attributes) {
			PropertyDescriptorCollection properties=TypeDescriptor.GetProperties(value,attributes);
			// The editor service is cast to Control to reach its parent PropertyGrid; with a null
			// context, or a service that is not a Control, editor is null and the fixed order
			// below is used.
			Control editor=(context==null ? null : context.GetService(typeof(IWindowsFormsEditorService))) as Control;
			if(editor!=null&&editor.Parent is PropertyGrid&&((PropertyGrid)editor.Parent).PropertySort==PropertySort.Alphabetical) {
				return properties;
			}
			// Names in this list come first, in this order, and the sort is applied on every call.
			string[] propertyOrder=new string[] {
				"AutoStartRemoteConnector",
				"RemoteConnectorLocation",
				"URL",
				"User",
				"Password",
				"CompanyFile",
				"ApplicationName",
				"DelayAfterClose",
				"HideLineTotals",
				"IncludeLineItems",
				"IncludeLinkedTxns",
				"QBXMLVersion",
				"SSLAcceptServerCert",
				"Timeout",
				"UseRDS",
				"CustomFieldMode",
				"IncludeDualTable",
				"LimitKeySize",
				"MapToInt",
				"MapToLongVarchar",
				"MapToWVarchar",
				"MaximumColumnSize",
				"Other",
				"Pagesize",
				"PseudoColumns",
				"Readonly",
				"RTK",
				"SSLServerCert",
				"UpperCaseIdentifiers",
				"AutoCache",
				"CacheConnection",
				"CacheLocation",
				"CacheMetadata",
				"CacheProvider",
				"Offline",
				"QueryCache",
				"SupportEnhancedSQL",
				"FirewallPassword",
				"FirewallPort",
				"FirewallServer",
				"FirewallType",
				"FirewallUser",
				"Logfile",
				"MaxLogFileSize",
				"Verbosity",
				"ProxyAuthScheme",
				"ProxyAutoDetect",
				"ProxyPassword",
				"ProxyPort",
				"ProxyServer",
				"ProxySSLType",
				"ProxyUser",
				"Location",
				"Tables"
			};
			return properties.Sort(propertyOrder);
		}
	}
	internal class FileNameEditor : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			UITypeEditorEditStyle style=UITypeEditorEditStyle.Modal;
			return style;
		}
		public override object EditValue(ITypeDescriptorContext context,IServiceProvider provider,object value) {
			OpenFileDialog dialog=new OpenFileDialog();
			// Leaving CheckFileExists off lets the user name a file that does not exist yet.
			dialog.CheckFileExists=false;
			DialogResult dialogResult=dialog.ShowDialog();
			object result;
			bool cancelled=!(dialogResult==DialogResult.OK);
			if(!cancelled) {
				result=dialog.FileName;
			}
			else {
				// On cancel or close the previous value is returned, so the property keeps its
				// setting.
				result=value;
			}
			return result;
		}
	}
	internal class FolderPathEditor : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			UITypeEditorEditStyle style=UITypeEditorEditStyle.Modal;
			return style;
		}
		public override object EditValue(ITypeDescriptorContext context,IServiceProvider provider,object value) {
			FolderBrowserDialog dialog=new FolderBrowserDialog();
			DialogResult dialogResult=dialog.ShowDialog();
			object result;
			bool cancelled=!(dialogResult==DialogResult.OK);
			if(!cancelled) {
				result=dialog.SelectedPath;
			}
			else {
				// Any dialog result other than OK keeps the original value.
				result=value;
			}
			return result;
		}
	}
	[AttributeUsage(AttributeTargets.Property,Inherited=false,AllowMultiple=false)]
	internal sealed class StandardValuesAttribute : Attribute {
		/// <summary>
		/// Raw comma-separated list that the converter splits on commas.
		/// </summary>
		private string valueList;
		public string GetValueList() {
			string result=valueList;
			return result;
		}
		public StandardValuesAttribute(string valueList) {
			this.valueList=valueList;
		}
	}
	/// <summary>
	/// Applies to a property at most once and is not inherited; it carries no data, so only its
	/// presence can matter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property,Inherited=false,AllowMultiple=false)]
	internal sealed class FlagAttribute : Attribute {
	}
}

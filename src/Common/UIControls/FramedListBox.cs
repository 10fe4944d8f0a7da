/*
 * Wraps a ListBox in a headed GroupBox frame and exposes selection and filling through the public
 * listBox field.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia;
using Microsoft.Win32;
using System.Collections.Generic;
using Avalonia.Controls.Primitives;
using System;
namespace Zenravo.Common.UIControls
{
	public class FramedListBox: GroupBox
	{
		public void SetSelectedIndex(int Index)
		{	int previousIndex = -1;
			// If assigning the index throws, the earlier selection is put back; previousIndex
			// stays -1 if reading it fails too.
			try {	previousIndex = listBox.SelectedIndex;
					listBox.SelectedIndex = Index;
				}
			catch
			{ listBox.SelectedIndex = previousIndex; }
		}
		public int GetSelectedIndex => listBox.SelectedIndex;
		public object GetSelectedItem => listBox.SelectedItem;
		public object GetSelectedItems => listBox.SelectedItems;
		public ListBox listBox = new ListBox();
		public void Fill(List<string> valueList)
		{
			listBox.BeginInit();
			// Clearing first makes Fill replace the items rather than append, so an empty list
			// leaves the box empty.
			listBox.Items.Clear();
			foreach (string s in valueList) listBox.Items.Add(s);
			listBox.EndInit();
		}
		public FramedListBox(string BoxHeader, SelectionMode Mode)
		{
			listBox.SelectionMode = Mode;
			listBox.Margin = new Thickness(5);
			Header = BoxHeader;
			Content = listBox;
			this.Margin = new Thickness(5);
		}
	}
}

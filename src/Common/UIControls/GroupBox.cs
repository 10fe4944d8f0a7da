using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Zenravo.Common.UIControls
{
	/// <summary>
	/// Header plus one content element, used as the frame of FramedListBox.
	/// </summary>
	public class GroupBox : HeaderedContentControl
	{
		// The theme is looked up by the control's own type; HeaderedContentControl's theme draws the header.
		// Тема ищется по типу элемента; тема HeaderedContentControl рисует заголовок.
		protected override Type StyleKeyOverride => typeof(HeaderedContentControl);

		public GroupBox()
		{
		}
		
	}
}

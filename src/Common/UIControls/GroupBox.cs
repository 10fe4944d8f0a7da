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
		public GroupBox()
		{
		}
		
	}
}

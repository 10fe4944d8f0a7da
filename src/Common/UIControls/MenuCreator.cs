using Avalonia.Controls;
using System.Collections.Generic;
using System.Windows.Input;
namespace Zenravo.Common.UIControls
{
	/// <summary>
	/// Builds menu items; a null command makes a header that only opens its submenu.
	/// Создаёт пункты меню; команда null - заголовок, открывающий только подменю.
	/// </summary>
	public static class MenuCreator
	{
		public static MenuItem CreateMenuItem(string Header, ICommand? Command, string Name)
		{
			return new MenuItem() { Header = Header, Command = Command, Name = Name };
		}

		/// <summary>
		/// Appends the items (MenuItem or Separator) in order and returns Parent.
		/// Добавляет элементы (MenuItem или Separator) по порядку и возвращает Parent.
		/// </summary>
		public static MenuItem AddMenuItem(MenuItem Parent, List<Control> Items)
		{
			foreach (Control item in Items)
			{
				Parent.Items.Add(item);
			}
			return Parent;
		}
	}
}

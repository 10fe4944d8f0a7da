using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    // Добавлен 21 сентября 2025г. перенесен из проекта для Windows
    internal class Dialog_SelectAnalogPost : WindowDLG
    {
        // Поля

        // id связанного аналогового поста
        private List<Guid> PostIds = new List<Guid>();

        // Список со всеми аналоговыми постами
        private List<String> AnalogPostList = new List<String>();

        /// <summary>
        /// Свойства
        /// </summary>
        // Id выбранного пользователем поста. Если пользователь выбрал - пост "отключить", возвращается Guid.Empty
        public Guid GetSelectedPostId
        {
            // Index 0 is the placeholder entry mapped to Guid.Empty, so choosing it returns
            // Guid.Empty. An index outside PostIds, including -1 for no selection, also returns
            // Guid.Empty.
            get
            {
                Guid PostId = Guid.Empty;
                if(cbAnalogPost.SelectedIndex >= 0 && cbAnalogPost.SelectedIndex < PostIds.Count)
                {
                    PostId = PostIds[cbAnalogPost.SelectedIndex];
                }
                return PostId;
            }
        }


        private ComboBox cbAnalogPost;
        private SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);


        // индекс в combobox текущего выбранного поста
        private int CurrentPostIndex = -1;

        
        // Конструктор
        // PostList - список всех постов с кодом в 5 символов
        // SelectedPostId - id выбранного в данный момент поста. Если Guid.Empty, то выбран пост отключить
        public Dialog_SelectAnalogPost(List<HydroPost> PostList, Guid SelectedPostId, double MinWidth)
        {
            this.Title = Resource.Text(Resource.Key.Dialog_SelectAnalogPost_Title);

            // Добавляем фиктивный первый элемент
            PostIds.Add(Guid.Empty);
            // The placeholder text is added at index 0 so that AnalogPostList stays aligned with
            // PostIds, which is how the combobox index maps to an id.
            AnalogPostList.Add(Resource.Text(Resource.Key.Dialog_SelectAnalogPost_Auto));

            // i is the combobox index the next accepted post will get. It starts at 1 because slot
            // 0 holds the placeholder.
            int i = 1;

            // j is the index to preselect. It stays 0, the placeholder, when SelectedPostId is not
            // among the accepted posts.
            int j = 0;

            // This sorts the caller's list in place, so the caller sees the new order afterwards.
            PostList.Sort();
            foreach (HydroPost post in PostList)
            {
                // Only posts with a five-character code are listed. An id already in PostIds is
                // skipped, so each id appears once. Guid.Empty is always present, so a post with
                // an empty id is skipped too.
                if (post.Code.Length == 5 && !PostIds.Contains(post.GetId))
                {
                    // Добавлен 6 марта 2023г. Контроль двойных id аналоговых постов. Дело в том, что гидропост "Райменьга" 100431 имеет два аналоговых поста 43061 "Райменьгская 1" от 20.05.2013 по настоящее время 
                    // и 43178 "Райменьгская" 20.11.1973-12.03.2024. В таблице HydroPost этот аналоговый пост (85815952-381b-4914-a375-b65a9fb98256) присутствует дважды: 
                    //      с аналоговым 43178 - 2e291ef2-78b9-4d07-9120-7481fef38fb0
                    //      и
                    //      с аналоговым 43061 - 582e6bd2-7b79-4bb4-900c-3b508f1e8d75
                    //  Изначально id поста определялось по коду (в создаваемой таблице postIdTable), 
                    //  а мы определяем по id. В итоге в dialog listBoxAnalogPostsSelectedIndexChanged, вызываемый из PreLoad, определяется id - 2e291ef2 и 
                    //  гидропост связывается с аналоговым постом 43178

                    PostIds.Add(post.GetId);
                    // j is compared against the index before it is incremented, so it matches the
                    // combobox slot of this post. For example, the third accepted post lands at
                    // index 3.
                    if (post.GetId == SelectedPostId)
                    {
                        j = i;
                    }
                    AnalogPostList.Add(post.Code + " | " + post.PostName);  
                    i++;
                }
            }

            cbAnalogPost = new ComboBox();
            cbAnalogPost.MinWidth = MinWidth;
            foreach (String tmpStr in AnalogPostList)
            {
                cbAnalogPost.Items.Add(tmpStr);
            }
            // Setting SelectedIndex here runs before the SelectionChanged handler is attached, so
            // the handler does not fire for the initial selection.
            cbAnalogPost.SelectedIndex = j;


            // Если пользователь решил отключить аналоговый пост, то кнопка "ОК" не доступна
            if (j < 0)
            {
                btnOK.IsEnabled = false;
            }
            else
            {
                btnOK.IsEnabled = true;
            }

            cbAnalogPost.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(OnAnalogPostsSelectionChanged);

            Zenravo.Common.UIControls.GroupBox gbPost = new Zenravo.Common.UIControls.GroupBox();
            gbPost.Header = Resource.Text(Resource.Key.Dialog_ExportHCDSettings_PostHeader);
            gbPost.Content = cbAnalogPost;

            SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, String.Empty);
            btnOK.Click += new EventHandler<RoutedEventArgs>(btnOKOnClick);
            btnCancel.Click += new EventHandler<RoutedEventArgs>(btnCancelOnClick);

            HorizontalPanel OKCancelPanel = new HorizontalPanel(2);
            OKCancelPanel.Fill(btnOK, 0);
            OKCancelPanel.Fill(btnCancel, 1);

            VerticalPanel pnlAll = new VerticalPanel(2);
            pnlAll.Fill(gbPost, 0);
            pnlAll.Fill(OKCancelPanel, 1);

            this.Content = pnlAll;
        }


        private void btnOKOnClick(object sender, RoutedEventArgs args)
        {
            this.CloseResult = DialogCloseResult.OK;
            this.Close();
        }


        private void btnCancelOnClick(object sender, RoutedEventArgs args)
        {
            this.CloseResult = DialogCloseResult.Cancel;
            this.Close();
        }

        // Вызывается при изменении значения в combobox
        private void OnAnalogPostsSelectionChanged(object sender, RoutedEventArgs args)
        {
            // After construction the handler only disables OK when the selection is cleared to -1.
            // Choosing the placeholder at index 0 leaves OK enabled.
            if (cbAnalogPost.SelectedIndex < 0)
            {
                // Пользователь не выбрал аналоговый пост. Нельзя подтвердить Ок.
                btnOK.IsEnabled = false;
            }
            else
            {
                // Пользователь выбрал аналоговый пост. Можно подтвердить Ок.
                btnOK.IsEnabled = true;
            }
        }
    }
}

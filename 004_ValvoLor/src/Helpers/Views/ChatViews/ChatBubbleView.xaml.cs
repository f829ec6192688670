/*
 * A chat bubble that opens a full-size image preview popup when its image is tapped and the bound
 * ChatBubbleBinding is a picture. Any failure is written to the SQLite log at the path resolved in
 * the constructor, and the Locked flag makes taps arriving while one is handled do nothing.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using System;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers.Views.ChatViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatBubbleView : Grid
    {
        private readonly string DbPath;
        private const LogContext _context = LogContext.Helpers;
        /// <summary>
        /// True only while a tap is being handled.
        /// </summary>
        private bool Locked;

        public ChatBubbleView()
        {
            DbPath = new DBPathService().GetDBPath();
            Locked = false;
            this.InitializeComponent();
        }

        private void fakeImage_Tapped(object sender, EventArgs e)
        {
            if (!Locked)
            {
                try
                {
                    Locked = true;
                    if (BindingContext is ChatBubbleBinding b)
                    {
                        if (b.IsPicture)
                        {
                            // The popup receives OriginalBytes rather than what the bubble
                            // displays.
                            CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding() { AutoClose = true, ButtonsType = PopUpButtonsType.Ok, ImgArray = b.OriginalBytes, PopUpType = PopUpType.ImagePreview }));
                        }
                    }
                }
                catch (Exception Ex)
                {
                    new LogRepository(DbPath).SaveLog(LogContext.Helpers, LogType.Error, $"Error in {nameof(fakeImage_Tapped)}", Ex);
                }

                // Sits outside the try so it runs after success or after logging an error;
                // otherwise every later tap would be ignored.
                Locked = false;
            }
        }
    }
}

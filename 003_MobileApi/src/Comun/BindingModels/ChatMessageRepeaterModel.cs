/*
 * One row of the chat list (ChatView): a message from the server, or one the driver has just sent, which has no
 * valid id (IdValid false) until the server's copy replaces it. The driver's messages go to the right with the
 * read ticks; the office's carry the office user's name.
 */
using MobileApi.Comun.Models;
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.Chat.HubModels;
using System;
using System.ComponentModel;
using System.IO;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class ChatMessageRepeaterModel : INotifyPropertyChanged
    {
        bool _Readed { get; set; }

        public long ID { get; set; }

        public bool IdValid { get; set; }

        public DateTime Date { get; set; }

        public string Text { get; set; }

        public byte[] Picture { get; set; }

        public string UserName { get; set; }

        public bool IsMyMessage { get; set; }

        public bool IsReaded
        {
            get => _Readed;
            set
            {
                if (_Readed != value)
                {
                    _Readed = value;
                    OnPropertyChanged(nameof(IsReaded));
                    OnPropertyChanged(nameof(IsNotReaded));
                }
            }
        }

        public bool IsNotReaded => !IsReaded;

        public bool IsPicture => Picture != null;

        public bool IsMessage => !IsPicture;

        public bool IsAdministratorMessage => !IsMyMessage;

        public int Column => IsMyMessage ? 1 : 0;

        public string MessageDate => Date.ToString("dd/MM/yyyy HH:mm");

        public Color BackgroundColor => IsMyMessage ? ColorUtils.NorleliaLightColor : Color.White;

        public double TextSize => 15;

        public bool IsLowQualityVisible => CommonRepository.IsLowQuality();

        public bool IsHighQualityVisible => !CommonRepository.IsLowQuality();

        public ImageSource ImageSource => IsPicture ? ImageSource.FromStream(() => new MemoryStream(Picture)) : null;

        public ChatMessageRepeaterModel(ChatMessageModel message)
        {
            ID = message.ID;
            IdValid = true;
            Date = message.MessageDate;
            Text = message.Message;
            Picture = message.Picture;
            UserName = message.TcUserName;
            IsMyMessage = message.Source == MessageSource.MobileDevice;
            IsReaded = message.MsgReaded;
        }

        public ChatMessageRepeaterModel(ChatMessageFromMobileModel message)
        {
            ID = -1;
            IdValid = false;
            Date = DateTime.Now;
            Text = message.Message;
            Picture = message.Foto;
            IsMyMessage = true;
            IsReaded = false;
        }

        #region INotify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}

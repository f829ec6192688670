/*
 * One message of the chat conversation (ChatBubbleView): its text or picture, who wrote it and when, and whether it
 * was read. The driver's own messages go to the right (Column 1) in the app's colour, the office's to the left with
 * the office user's name. A message just written stands without an id until the conversation is reloaded.
 */
using MobileApi.Comun.Models;
using MobileApi.WS.Models.Chat;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class ChatBubbleBinding : INotifyPropertyChanged
    {
        bool _MsgReaded { get; set; }

        public long ID { get; set; }

        public MessageSource Source { get; set; }

        public DateTime MessageDate { get; set; }

        public string Message { get; set; }

        public byte[] OriginalBytes { get; set; }

        public string Administator { get; set; }

        public bool MsgReaded
        {
            get => _MsgReaded;
            set
            {
                if (_MsgReaded != value)
                {
                    _MsgReaded = value;
                    OnPropertyChanged(nameof(MsgReaded));
                    OnPropertyChanged(nameof(DateAndReaderState));
                }
            }
        }

        public bool IsMine => Source == MessageSource.MobileDevice;

        public bool IsPicture => OriginalBytes != null;

        public bool IsMessage => !IsPicture;

        public int Column => IsMine ? 1 : 0;

        public bool AdministatorVisible => !IsMine && !string.IsNullOrEmpty(Administator);

        public Color BubbleColor => IsMine ? ColorUtils.NorleliaLightColor : Color.White;

        public bool LoadedVisible => true;

        public bool LoadingVisible => false;

        public string DateAndReaderState => IsMine
            ? $"{MessageDate:dd/MM/yyyy HH:mm} {(MsgReaded ? "✓✓" : "✓")}"
            : $"{MessageDate:dd/MM/yyyy HH:mm}";

        public HtmlWebViewSource WebViewSource => IsPicture
            ? new HtmlWebViewSource { Html = $"<html><body style=\"margin:0\"><img style=\"width:100%\" src=\"data:image/jpeg;base64,{Convert.ToBase64String(OriginalBytes)}\"/></body></html>" }
            : null;

        public ChatBubbleBinding(ChatMessageModel message)
        {
            ID = message.ID;
            Source = message.Source;
            MessageDate = message.MessageDate;
            Message = message.Message;
            OriginalBytes = message.Picture;
            Administator = message.TcUserName;
            MsgReaded = message.MsgReaded;
        }

        public ChatBubbleBinding(string message, byte[] picture)
        {
            ID = -1;
            Source = MessageSource.MobileDevice;
            MessageDate = DateTime.Now;
            Message = message;
            OriginalBytes = picture;
            MsgReaded = false;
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

/*
 * Chat input bar with a text entry and two actions, one to send the typed text and one to send a
 * picked photo. Each action builds a ChatMessageFromMobileModel from the logged-in account and the
 * common repository. It then raises the static ChatOptimicedPage.ChatHandler with MessageSended or
 * PictureSended. On notched iOS devices the entry grid's bottom padding switches between 20 and 0
 * based on orientation and focus. Errors are written to the local log database at DbPath instead
 * of being rethrown.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApi.Comun;
using MobileApi.Comun.Models;
using MobileApi.Comun.Enums;
using MobileApi.Comun.BindingModels;
using ValvoLor.Services;
using MobileApi.SqLite.Repository;
using MobileApi.WS.Models.Chat.HubModels;
using System.IO;
using Xamarin.Essentials;
using Plugin.Media;

namespace ValvoLor.Helpers
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChatSenderView : Grid
	{

	#region PARAMS
		private string DbPath;
		private const LogContext _context = LogContext.ChatView;
		/// <summary>
		/// Starts as NotAllocated, so on iOS the first OnSizeAllocated always counts as a change
		/// and sets the padding.
		/// </summary>
		private ScreenOrientation _orientation;
		private FullDeviceType _deviceType;
		private ChatSenderViewBinding _binding;
	#endregion

		public ChatSenderView()
		{
			DbPath = new DBPathService().GetDBPath();
			_orientation = ScreenOrientation.NotAllocated;
			_deviceType = new SharedActionsService().GetFullDeviceType();

			_binding = new ChatSenderViewBinding();
			// BindingContext is set before InitializeComponent, so the XAML children are created
			// already under the binding.
			BindingContext = _binding;

			InitializeComponent();

			entryGrid.Background = ColorUtils.StatesBackground();
			transparentFrame.BackgroundColor = Color.Transparent;
			txtMsg.Focused += (sender, e) => { EntryFocused(true); };
			txtMsg.Unfocused += (sender, e) => { EntryFocused(false); };
		}

		public void EntryFocused(bool focused)
        {
            try
            {
				// Only notched iOS devices are affected. Focus clears the bottom padding, and
				// unfocus restores 20 only in portrait, leaving landscape at 0.
				if (_deviceType.DeviceType == DeviceType.Ios && _deviceType.HasNotch)
				{
					if (focused)
						entryGrid.Padding = new Thickness(0, 0, 0, 0);
					else if (_orientation == ScreenOrientation.Vertical)
						entryGrid.Padding = new Thickness(0, 0, 0, 20);
				}
			}
			catch (Exception ex)
			{
				new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in EntryFocused", ex);
			}
        }

        protected override void OnSizeAllocated(double width, double height)
        {
			// Orientation comes from CustomNavigation's main size, not from the width and height
			// passed in. For example, 812 by 375 gives Horizontal.
			ScreenOrientation newOrientation = CustomNavigation.MainWidth > CustomNavigation.MainHeight ? ScreenOrientation.Horizontal : ScreenOrientation.Vertical;

			// Runs only when the orientation changes on iOS. A non-notched iOS device still
			// records the new orientation but keeps its padding.
			if (newOrientation != _orientation && _deviceType.DeviceType == DeviceType.Ios)
			{
				_orientation = newOrientation;
				if (_orientation == ScreenOrientation.Vertical && _deviceType.HasNotch)
					entryGrid.Padding = new Thickness(0, 0, 0, 20);
				else if (_orientation == ScreenOrientation.Horizontal && _deviceType.HasNotch)
					entryGrid.Padding = new Thickness(0, 0, 0, 0);
			}
			base.OnSizeAllocated(width, height);
		}

		public void HideKeyBoard()
		{
			txtMsg.Unfocus();
		}

		public void ShowKeyBoard()
        {
			txtMsg.Focus();
        }

		private void btnSend_Tapped(object sender, EventArgs e)
		{
			try
			{
				txtMsg.Focus();
				
				// Null, empty or whitespace-only text sends nothing. Accepted text is sent
				// untrimmed.
				if(txtMsg.Text != null && txtMsg.Text.Trim() != "" && txtMsg.Text.Length > 0)
				{
					var Account = new LogedAccountRepository(DbPath).GetLoggedAccount();
					var commonRepo = new CommonRepository(DbPath);

					ChatMessageFromMobileModel newMsg = new ChatMessageFromMobileModel()
					{
						DevID = commonRepo.GetSerialNumber(),
						DriverID = Account.AsignedDriver.ID,
						Message = txtMsg.Text,
						NumCli = commonRepo.GetNumcli(),
						Token = Account.Token
					};
					// If no handler is subscribed the message goes nowhere, yet the entry is still
					// cleared.
					if (Pages.Chat.ChatOptimicedPage.ChatHandler != null)
						Pages.Chat.ChatOptimicedPage.ChatHandler?.Invoke(this, new ChatViewHandler(ChatHandlerType.MessageSended, newMsg));

					txtMsg.Text = string.Empty;
					
				}				
			}
			catch (Exception ex)
			{ new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnSend_Tapped", ex); }
		}

		private void btnSendPicture_Tapped(object sender, EventArgs e)
		{
			try
			{
				txtMsg.Focus();
				SendPicture();
			}
			catch (Exception ex)
			{ new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnSendPicture_Tapped", ex); }
		}

		/// <summary>
		/// Declared async void, so failures after an await are caught only by this method's own
		/// catch, not by the caller's.
		/// </summary>
		private async void SendPicture()
        {
			try
			{
			var storeStatus = await Permissions.CheckStatusAsync<Permissions.StorageRead>();

			if (storeStatus != PermissionStatus.Granted)
				storeStatus = await Permissions.RequestAsync<Permissions.StorageRead>();

			// Stops silently if picking is unsupported or storage read is still not granted after
			// the request.
			if (!CrossMedia.Current.IsPickPhotoSupported || storeStatus != PermissionStatus.Granted)
				return;

			var photo = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions { CompressionQuality = 35 });

			if (photo == null)
				return;

			byte[] st;

			// The picked file's bytes are copied into memory, so the message and preview keep
			// working after the media file is disposed.
			using (photo)
			using (MemoryStream ms = new MemoryStream())
			{
				using (Stream stream = photo.GetStream())
					stream.CopyTo(ms);
				photo.Dispose();
				st = ms.ToArray();
			}

			if (st == null)
				return;

			var Account = new LogedAccountRepository(DbPath).GetLoggedAccount();
			var commonRepo = new CommonRepository(DbPath);

			ChatMessageFromMobileModel newMsg = new ChatMessageFromMobileModel()
			{
				DevID = commonRepo.GetSerialNumber(),
				DriverID = Account.AsignedDriver.ID,
				Message = new CommonRepository(DbPath).
								GetPictureTextForChat(_binding.LastMessageId),
				NumCli = commonRepo.GetNumcli(),
				Token = Account.Token,
				Foto = st
			};

			// Nothing is sent until the user confirms the image preview. YesTask is created
			// unstarted, so the popup is what runs it.
			PopUpPageBinding popUp = new PopUpPageBinding()
			{
				AutoClose = true,
				ButtonsType = PopUpButtonsType.YesNo,
				ImgArray = st,
				PopUpType = PopUpType.ImagePreview,
				YesTask = new System.Threading.Tasks.Task(() =>
				{
					if (Pages.Chat.ChatOptimicedPage.ChatHandler != null)
						Pages.Chat.ChatOptimicedPage.ChatHandler?.Invoke(this, new ChatViewHandler(ChatHandlerType.PictureSended, newMsg));
				})
			};

			CustomNavigation.ShowPopUp(new PopUpView(popUp));
			}
			catch (Exception ex)
			{ new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SendPicture", ex); }
		}

		/// <summary>
		/// Stores the id used for the next picture message's text. It is ignored if the binding is
		/// null.
		/// </summary>
		public void SetLastMessageId(int id)
        {
			if(_binding != null)
				_binding.LastMessageId = id;
        }
	}
}

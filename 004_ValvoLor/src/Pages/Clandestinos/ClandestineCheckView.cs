/*
 * The form of one clandestine-migrant check, bound to a ClandestineCheckViewBinding: the kind of
 * check, the places, the lock number, the questions of the check and a comment. Saving sends the
 * check with the driver, vehicle and trailer it was made with, and goes back to the menu.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS.Models;
using System;
using System.Linq;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;

namespace ValvoLor.Pages.Clandestinos
{
    public class ClandestineCheckView : ContentView
    {
        private const LogContext _context = LogContext.Clandestinos;
        private static string DbPath;
        private readonly StackLayout loadedLayout;
        private readonly ActivityIndicator loadingLayout;

        public ClandestineCheckView()
        {
            DbPath = new DBPathService().GetDBPath();

            var form = new StackLayout { Padding = new Thickness(10) };

            var checkType = new Picker { Title = Translations.check, ItemsSource = Enum.GetNames(typeof(ClandestineCheckEnum)).ToList() };
            checkType.SetBinding(Picker.SelectedIndexProperty, "Check.CheckType", BindingMode.TwoWay);
            form.Children.Add(checkType);

            form.Children.Add(CreateEntry(Translations.lugar_control, "Check.PlaceOfControl"));
            form.Children.Add(CreateEntry(Translations.lugar_de_carga, "Check.PlaceOfLoad"));
            form.Children.Add(CreateEntry(Translations.cerraduraPrecintosNúmeroDispositivo, "Check.LockNumber"));

            form.Children.Add(CreateQuestion(Translations.ComprobacionAccesoNoAutorizadoEspacioCarga, "Check.IsLoadSpaceSecured"));
            form.Children.Add(CreateQuestion(Translations.ComprobacionProteccionCargaAccesoNoAutorizado, "Check.IsCargoSecured"));
            form.Children.Add(CreateQuestion(Translations.ComprobacionCerradurasPrecintosDispositivosSeguridad, "Check.AreLocksAndSealsChecked"));
            form.Children.Add(CreateQuestion(Translations.ComprobacionCablesCorreasTiroOjales, "Check.AreTIRCablesAndStrapsChecked"));
            form.Children.Add(CreateQuestion(Translations.ComprobacionAccesoNoAutorizadoCubiertaLona, "Check.IsOuterShellChecked"));
            form.Children.Add(CreateQuestion(Translations.ComprobacionAccesoNoAutorizadoCompartimentosAlmacenamiento, "Check.AreExternalStorageCompartmentsChecked"));
            form.Children.Add(CreateQuestion(Translations.ComprobacionDeflectoresViento, "Check.AreWindDeflectorsChecked"));
            form.Children.Add(CreateQuestion(Translations.ComprobacionAccesoNoAutorizadoDebajoVehiculo, "Check.IsUnderVehicleChecked"));
            form.Children.Add(CreateQuestion(Translations.ComprobacionAccesoNoAutorizadoInteriorVehiculo, "Check.IsInsideVehicleChecked"));
            form.Children.Add(CreateQuestion(Translations.ComprobacionAccesoNoAutorizadoTechoVehiculo, "Check.IsRoofChecked"));
            form.Children.Add(CreateQuestion(Translations.ComprobacionAutorizacionAccesoPersonas, "Check.IsUnauthorizedAccessPrevented"));
            form.Children.Add(CreateQuestion(Translations.ComprobacionDocumentacionCorrecta, "Check.IsDocumentationCorrect"));
            form.Children.Add(CreateQuestion(Translations.ObservacionIndiciosAccesoNoAutorizado, "Check.IsUnauthorizedAccessDetected"));
            form.Children.Add(CreateQuestion(Translations.AvalTerceroComprobaciones, "Check.ThirdPartyEndorsement"));

            var comment = new Editor { Placeholder = Translations.comment, HeightRequest = 80, TextColor = Color.Black };
            comment.SetBinding(Editor.TextProperty, "Check.Comment", BindingMode.TwoWay);
            form.Children.Add(comment);

            var saveButton = new CustomButton { BindingContext = new CustomButtonBinding(Translations.save), Margin = new Thickness(20, 10, 20, 10) };
            var saveTapped = new TapGestureRecognizer();
            saveTapped.Tapped += btnSave_Tapped;
            saveButton.GestureRecognizers.Add(saveTapped);

            loadedLayout = new StackLayout();
            loadedLayout.Children.Add(new ScrollView { Content = form, VerticalOptions = LayoutOptions.FillAndExpand });
            loadedLayout.Children.Add(saveButton);

            loadingLayout = new ActivityIndicator { Color = Color.Black, IsRunning = true, IsVisible = false, HeightRequest = 50, WidthRequest = 50, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };

            var content = new Grid();
            content.Children.Add(loadedLayout);
            content.Children.Add(loadingLayout);
            Content = content;
        }

        private static View CreateEntry(string title, string path)
        {
            var layout = new StackLayout { Spacing = 0 };
            layout.Children.Add(new Label { Text = title, TextColor = Color.Black, FontSize = 13 });
            var entry = new CustomEntry { TextColor = Color.Black };
            entry.SetBinding(Entry.TextProperty, path, BindingMode.TwoWay);
            layout.Children.Add(entry);
            return layout;
        }

        private static View CreateQuestion(string question, string path)
        {
            var grid = new Grid { ColumnSpacing = 5 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Children.Add(new Label { Text = question, TextColor = Color.Black, FontSize = 13, VerticalOptions = LayoutOptions.CenterAndExpand }, 0, 0);
            var answer = new CheckBox();
            answer.SetBinding(CheckBox.IsCheckedProperty, path, BindingMode.TwoWay);
            grid.Children.Add(answer, 1, 0);
            return grid;
        }

        private void btnSave_Tapped(object sender, EventArgs e)
        {
            SaveCheck();
        }

        private async void SaveCheck()
        {
            try
            {
                var binding = BindingContext as ClandestineCheckViewBinding;
                if (binding == null)
                    return;

                loadedLayout.IsVisible = false;
                loadingLayout.IsVisible = true;

                var commonRepository = new CommonRepository(DbPath);
                var request = new SaveClandestinesCheckRequestModelWS
                {
                    DeviceID = commonRepository.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    IdClandestine = binding.Check.IdClandestine,
                    Numcli = binding.Check.Numcli,
                    IdDriver = binding.Check.IdDriver,
                    IdVehicle = binding.Check.IdVehicle,
                    ClandestineCheck = binding.Check
                };

                var result = await new MobileApi.WS.MobileApi(DbPath).SaveClandestine(request);
                if (result != null && result.Success)
                {
                    new NotificationService().ShowToast(Translations.checklist_guardado, ToastDuration.Short, ToastType.Toast);
                    CustomNavigation.PopPage();
                }
                else
                {
                    new NotificationService().ShowToast(result == null ? Translations.no_internet_connection : Translations.error_message, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SaveCheck", ex);
            }
            loadingLayout.IsVisible = false;
            loadedLayout.IsVisible = true;
        }
    }

    public class ClandestineCheckViewIos : ClandestineCheckView
    {
    }
}

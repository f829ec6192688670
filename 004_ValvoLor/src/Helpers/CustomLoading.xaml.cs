using System;
using System.Linq;
using System.Threading.Tasks;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomLoading : Grid
    {
        const LogContext _context = LogContext.CustomLoading;
        private string DbPath;
        private bool Canceled;
        private CustomLoadingBinding _binding;

        public CustomLoading()
        {
            _binding = new CustomLoadingBinding();

            DbPath = new ValvoLor.Services.DBPathService().GetDBPath();

            BindingContext = _binding;

            InitializeComponent();

            Canceled = false;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            LoadManualAnnimation();
        }

        public void Cancel()
        {
            Canceled = true;
        }

        public void Restart()
        {
            Canceled = true;
        }

        public async void LoadManualAnnimation()
        {
            try
            {
                await Task.Run(() =>
                {
                    LocalResources[] resources =
                    {
                    LocalResources.Truck_1,LocalResources.Truck_2,LocalResources.Truck_3,LocalResources.Truck_4,
                    LocalResources.Truck_5,LocalResources.Truck_6,LocalResources.Truck_7,LocalResources.Truck_8,
                    LocalResources.Truck_9,LocalResources.Truck_10,LocalResources.Truck_11,LocalResources.Truck_12,
                    LocalResources.Truck_13,LocalResources.Truck_14,LocalResources.Truck_15,LocalResources.Truck_16
                    };

                    Array.Reverse(resources);

                    do
                    {
                        for (var i = 0; i < resources.Count(); i++)
                        {
                            var resource = resources[i];

                            Task.Delay(250).Wait();

                            _binding.ImageSource = new GetLocalResource(resource).ToString();
                        }
                    } while (Canceled == false);
                    return;
                });
            }
            catch (Exception ex)
            {
                var repo = new LogRepository(DbPath);
                repo.SaveLog(_context, LogType.Error, "Error in LoadManualAnnimation", ex);
            }
        }
    }
}

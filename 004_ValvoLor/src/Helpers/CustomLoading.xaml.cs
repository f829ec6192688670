/*
 * Plays a looping loading animation by swapping the bound image source through sixteen local
 * frames, one every 250 ms, on a background task. The loop starts when the control is sized or
 * restarted and stops when Cancel sets the flag. A running-flag guard keeps more than one loop
 * from running at once. Failures are logged to the local SQLite log.
 */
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
        /// <summary>
        /// The flag is checked only after a full pass, so a cancel takes effect once the current
        /// 16-frame cycle ends, up to 16 × 250 ms = 4 s later.
        /// </summary>
        private bool Canceled;
        private bool _animating;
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
            // OnSizeAllocated can fire many times, and the guard in LoadManualAnnimation turns
            // every call after the first into a no-op while a loop is running.
            LoadManualAnnimation();
        }

        public void Cancel()
        {
            Canceled = true;
        }

        public void Restart()
        {
            // If the old loop is still finishing its last cycle, it sees the cleared flag and
            // keeps going, and the new call returns at the guard.
            Canceled = false;
            LoadManualAnnimation();
        }

        public async void LoadManualAnnimation()
        {
            if (_animating) return;
            _animating = true;
            try
            {
                await Task.Run(() =>
                {
                    LocalResources[] resources =
                    {
                    LocalResources.loading_one,LocalResources.loading_two,LocalResources.loading_three,LocalResources.loading_four,
                    LocalResources.loading_five,LocalResources.loading_six,LocalResources.loading_seven,LocalResources.loading_eight,
                    LocalResources.loading_nine,LocalResources.loading_ten,LocalResources.loading_eleven,LocalResources.loading_twelve,
                    LocalResources.loading_thirteen,LocalResources.loading_fourteen,LocalResources.loading_fifteen,LocalResources.loading_sixteen
                    };

                    // Reversing the array makes the frames play from sixteen down to one.
                    Array.Reverse(resources);

                    do
                    {
                        for (var i = 0; i < resources.Count(); i++)
                        {
                            var resource = resources[i];

                            // The wait blocks a thread-pool thread, not the UI thread, because the
                            // whole loop runs inside Task.Run.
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
            finally
            {
                // Clearing the flag here lets a later Restart or size change start a fresh loop,
                // even after a failure.
                _animating = false;
            }
        }
    }
}

/*
 * Tracks vehicle, trailer and driver choices across a login flow, using -1 as the nothing-chosen
 * value for every id. The account-based constructor replays the steps the logged account already
 * implies. The step methods then overwrite the same private-set state as the flow moves forward.
 */
using MobileApi.SqLite.Tables;

namespace MobileApi.Comun.Models
{
    public class LoginStepsModel
    {
        public bool VehicleSelectionLocked { get; private set; }
        public bool DriverSelectionLocked { get; private set; }

        public bool SelectedVehicleIsUnknown { get; private set; }
        public int VehiclesListCount { get; private set; }

        public int SelectedVehicleId { get; private set; }
        public int SelectedTrailerId { get; private set; }
        public int SelectedDriverId { get; private set; }

        public LoginStepsModel(bool vehicleSelectionLocked, bool driverSelectionLocked)
        {
            VehicleSelectionLocked = vehicleSelectionLocked;
            DriverSelectionLocked = driverSelectionLocked;
            // A fresh model reports an unknown vehicle and an empty list until a step method runs.
            SelectedVehicleIsUnknown = true;
            VehiclesListCount = 0;
            SelectedVehicleId = -1;
            SelectedTrailerId = -1;
            SelectedDriverId = -1;
        }

        public LoginStepsModel(bool vehicleSelectionLocked, bool driverSelectionLocked, LogedAccountClass logedAccount)
        : this(vehicleSelectionLocked, driverSelectionLocked)
        {
            // A trailer is taken only when the vehicle is known, can carry one, and the account's
            // trailer exists with an ID other than -1. logedAccount and its AsignedVehicle must be
            // non-null, or this throws NullReferenceException.
            if (!logedAccount.AsignedVehicle.IsUnknown && logedAccount.AsignedVehicle.CanHaveTrailer &&
                logedAccount.AsignedTrailer != null && logedAccount.AsignedTrailer.ID != -1)
            {
                // In this branch IsUnknown is false, so the vehicle's ID and false are passed, and
                // the list count is set to 0.
                GoToTrailerStep(logedAccount.AsignedVehicle.IsUnknown ? -1 : logedAccount.AsignedVehicle.ID,
                                logedAccount.AsignedVehicle.IsUnknown, 0);

                GoToDriverStep(logedAccount.AsignedTrailer.ID);
            }
            else
                GoToDriverStepJumpingTrailer(logedAccount.AsignedVehicle.IsUnknown ? -1 : logedAccount.AsignedVehicle.ID,
                                            logedAccount.AsignedVehicle.IsUnknown, 0);
        }

        public void GoToTrailerStep(int selectedVehicleId, bool selectedVehicleIsUnknown, int vehiclesListCount)
        {
            SelectedVehicleIsUnknown = selectedVehicleIsUnknown;
            VehiclesListCount = vehiclesListCount;
            SelectedVehicleId = selectedVehicleId;
        }

        /// <summary>
        /// Unlike GoToTrailerStep, this resets SelectedTrailerId to -1, so a trailer chosen earlier
        /// does not survive skipping the step. No step resets SelectedDriverId.
        /// </summary>
        public void GoToDriverStepJumpingTrailer(int selectedVehicleId, bool selectedVehicleIsUnknown, int vehiclesListCount)
        {
            SelectedVehicleIsUnknown = selectedVehicleIsUnknown;
            VehiclesListCount = vehiclesListCount;
            SelectedVehicleId = selectedVehicleId;
            SelectedTrailerId = -1;
        }

        public void GoToDriverStep(int selectedTrailerId)
        {
            SelectedTrailerId = selectedTrailerId;
        }

        public void DriverSelected(int selectedDriverId)
        {
            SelectedDriverId = selectedDriverId;
        }
    }
}

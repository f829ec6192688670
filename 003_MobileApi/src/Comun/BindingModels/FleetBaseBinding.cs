namespace MobileApi.Comun.BindingModels
{
    /// <summary>
    /// Base of the fleet page headers: the same orientation and margin as the menus.
    /// </summary>
    public class FleetBaseBinding : MenuBaseBinding
    {
    }
}

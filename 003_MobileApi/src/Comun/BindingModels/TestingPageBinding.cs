namespace MobileApi.Comun.BindingModels
{
    public class TestingPageBinding
    {
    }
}

namespace MobileApi.Comun.BindingModels
{
    public class WebServiceListViewModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public WebServiceListViewModel(int id, string title, string description)
        {
            Id = id;
            Title = title;
            Description = description;
        }
    }
}

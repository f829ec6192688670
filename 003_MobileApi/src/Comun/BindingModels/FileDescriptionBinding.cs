namespace MobileApi.Comun.BindingModels
{
    /// <summary>
    /// Name and description (date or size) of the file shown by FileDescriptionView.
    /// </summary>
    public class FileDescriptionBinding
    {
        public string FileName { get; set; }

        public string FileDescription { get; set; }

        public FileDescriptionBinding(string fileName, string fileDescription)
        {
            FileName = fileName;
            FileDescription = fileDescription;
        }
    }
}

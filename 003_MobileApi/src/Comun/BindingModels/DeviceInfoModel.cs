using MobileApi.Comun.Enums;

namespace MobileApi.Comun.BindingModels
{
    public class DeviceInfoModel
    {
        public DeviceConfigEnum Id { get; set; }
        public string Header { get; set; }
        public string Description { get; set; }
        public bool HasEditPicture => Id == DeviceConfigEnum.NickName;

        public DeviceInfoModel(DeviceConfigEnum id, string header, string description)
        {
            Id = id;
            Header = header;
            Description = description;
        }
    }
}

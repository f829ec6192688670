/*
 * Pairs file bytes with a name through public fields; the derived type adds a nullable id, and its
 * copy constructor takes bytes and name from another instance, leaving Id null.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public class FileWithName
    {
        public byte[] File;
        public string Name;

        public FileWithName()
        {

        }

        public FileWithName(byte[] file, string name)
        {
            File = file;
            Name = name;
        }
    }

    public class FileWithNameAndId : FileWithName
    {
        public int? Id { get; set; }

        public FileWithNameAndId(byte[] file, string name, int? id)
        {
            File = file;
            Name = name;
            Id = id;
        }

        public FileWithNameAndId(FileWithName file)
        {
            // Shares the same byte array reference rather than copying it.
            File = file.File;
            Name = file.Name;
            Id = null;
        }
    }
}

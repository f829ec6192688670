/*
 * Provides the file path of the local database.
 */
namespace ValvoLor.Services
{
    public interface IPathService
    {
        string GetDataBasePath();
    }
}

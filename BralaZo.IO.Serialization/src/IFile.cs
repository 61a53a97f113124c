/*
 * One document held in memory together with the path it was loaded from or is saved to.
 */
namespace BralaZo.IO.Serialization
{
    public interface IFile
    {
        object Data { get; set; }
        string FileName { get; set; }

        void Load(string fileName);
        void Save();
        void SaveAs(string fileName);
        void RestoreBackup(object data);
    }
}

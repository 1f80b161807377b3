// Stand-in for the NachoDB library: only the members that Fotofi calls.
namespace NachoDB
{
    // base of the classes whose objects are stored as records of their own
    public class Persistent
    {
        // Storage.Commit() writes all that the root reaches, so a changed object needs no mark
        public void Modify()
        {
        }
    }
}

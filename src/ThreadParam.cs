namespace MacMBoxExport
{
    /// <summary>
    /// The argument handed to a worker: the index of the folder it reports on.
    /// </summary>
    public class ThreadParam
    {
        public int index;
    }
}

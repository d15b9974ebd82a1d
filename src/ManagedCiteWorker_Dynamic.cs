namespace CitrusFunctionality
{
    /// <summary>
    /// Provides methods for decomposing Citrus cites and sorting them into the core citetype buckets.
    /// </summary>
    public class ManagedCiteWorker_Dynamic : ManagedCiteWorker
    {

    }

}

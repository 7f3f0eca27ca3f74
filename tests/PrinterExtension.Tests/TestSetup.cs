using Xunit;

// The program keeps its services in statics (AppSpecificFactory, the logger, the resource system),
// so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

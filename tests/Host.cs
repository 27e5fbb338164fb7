using Xunit;

// The host and its driver are one device: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

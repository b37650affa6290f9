using Xunit;

// The engine stand-in, the managers and PlayerPrefs hold static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

using Xunit;

// Tests share Application.Current, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

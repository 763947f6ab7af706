using Xunit;

// The forms of several programs are drawn in this one process; libgdiplus does not take two
// threads drawing at once, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The app keeps its database path, the card slot and the phone in statics: test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

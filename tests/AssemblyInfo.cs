// Windows Forms tests running side by side crash Mono.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

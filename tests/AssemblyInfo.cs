using Xunit;

// WinForms has one UI thread, and several tests share the registry and $HOME.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

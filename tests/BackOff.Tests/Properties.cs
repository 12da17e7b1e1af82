// WinForms dialogs and the update server's port 80 are shared: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

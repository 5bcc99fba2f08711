using Xunit;

// The code keeps process-wide statics (IocCore.Instance, the services' Instance, FilesSettings).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

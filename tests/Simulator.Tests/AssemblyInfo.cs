using Xunit;

// The engine stand-in is one static world (objects, time, the frame loop): tests take it in turn.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

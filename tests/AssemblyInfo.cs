// The stand-in host keeps its windows, timers and devices in static tables: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

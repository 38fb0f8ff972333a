// Stand-in server host: runs FeedAndHubServer (the agency's feed API and Notification Hubs'
// installation call) until Ctrl+C or kill.
// Usage: dotnet run --project stubs/StandInServer [port] [feedsFolder]
using System;
using System.IO;
using System.Threading;
using StandInServer;

var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
var feeds = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "feeds");
var server = new FeedAndHubServer(feeds, Environment.GetEnvironmentVariable("DORRIVIK_NH_CONNECTION"));
server.Start(port);
Console.WriteLine($"Stand-in server listening on {server.BaseUrl} (feeds: {Path.GetFullPath(feeds)})");

// Ctrl+C or a kill ends the process; the listener goes with it.
Thread.Sleep(Timeout.Infinite);

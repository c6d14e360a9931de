/*
 * Runs a console walk-through against one server. It checks the three arguments and opens a
 * connection that tests the credentials while it is constructed. It starts an event-queue manager
 * and registers a filtered queue whose handler prints each event it receives. It then does the
 * reads and writes whose events that queue should report. Exit codes are 2 for missing arguments,
 * 1 for rejected credentials and 0 otherwise.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using NorneLin.Integrations.Framework.Processes;

namespace NorneLin.Integrations.Framework.Example
{
    /// <summary>
    /// Usage: Example &lt;server url&gt; &lt;user&gt; &lt;password&gt;. Connects, lists staff, adds, updates and
    /// deletes a department, uploads and downloads binary data, and prints the events of those writes.
    /// </summary>
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: Example <server url> <user> <password>");
                return 2;
            }
            // The constructor already requests system-info, so a wrong password arrives through
            // the out flag rather than as an exception. An unreachable server instead throws
            // ApiException here and ends the program.
            using (var connection = new ApiConnection(args[0], args[1], args[2], out bool unauthenticated))
            using (var queues = new EventQueueManager())
            {
                if (unauthenticated)
                {
                    Console.WriteLine("Sign-in failed: wrong user or password.");
                    return 1;
                }
                Console.WriteLine($"Connected to BribeVex {connection.GetBribeVexVersion()} at {connection.BaseUrl}");

                queues.Start();
                // The filter limits the queue to department and binary-data elements, the two
                // types this program writes. The 2-second long poll is short compared with the
                // 3-second listening window at the end.
                var queue = queues.CreateQueue(connection, "this.element-type eq 'department' or this.element-type eq 'binary-data'", longPollingSeconds: 2);
                queues.RegisterQueue("example", queue, e =>
                {
                    foreach (var ev in e.Events)
                        Console.WriteLine($"Event: {ev.EventType} {(ev.EventResource as Resource)?.ElementType} {ev.EventResource?.Id}");
                });

                // TotalCount is the server's count and is printed before the members it describes.
                var staff = await Resource.LoadAll<Staff>(connection);
                Console.WriteLine($"Staff ({staff.TotalCount}):");
                foreach (var member in staff.Data)
                    Console.WriteLine($"  {member.Id} {member.Name}");

                var department = new Department("Example department");
                var added = await department.Add(connection);
                Console.WriteLine($"Added department {department.Id}: {(added.Success ? "ok" : added.ToString())}");
                department.Description = "Written by the example";
                // The property is named through nameof, so renaming Description keeps this call in
                // step.
                await department.Update(connection, nameof(Department.Description));
                // Reloading from the server shows what was actually stored, not the local object's
                // values.
                var loaded = await ResourceBasic.Load<Department>(connection, department.Id);
                Console.WriteLine($"Updated department: {loaded.Data?.Name} - {loaded.Data?.Description}");
                var deleted = await department.Delete(connection);
                Console.WriteLine($"Deleted department {department.Id}: {(deleted.Success ? "ok" : deleted.ToString())}");

                var upload = new BinaryData("example.txt", "text/plain", Encoding.UTF8.GetBytes("Hello from the NorneLin example"));
                await upload.Add(connection);
                // The raw bytes are fetched from the ".data" path under the REST URL for
                // BinaryData's API version, bypassing the serializer.
                var download = await connection.HttpClient.Get($"{connection.RestUrl(typeof(BinaryData))}binary-data/{upload.Id}.data");
                // Content can be null when the request fails, so both the length and the text fall
                // back to empty.
                Console.WriteLine($"Uploaded binary data {upload.Id}, downloaded {download.Content?.Length ?? 0} bytes: {Encoding.UTF8.GetString(download.Content ?? new byte[0])}");

                Console.WriteLine("Listening to the event queue for 3 seconds...");
                // Blocking for three seconds gives the 2-second polls time to return the events of
                // the writes above.
                Thread.Sleep(3000);
                // Abandoning and closing happen inside the using blocks, while the connection the
                // queue relies on is still open.
                queues.AbandonQueue(queue);
                await queue.Close();
            }
            return 0;
        }
    }
}

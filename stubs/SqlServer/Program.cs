// Stand-in for SQL Server (no SQL Server can be had here): it listens on a loopback port, speaks
// the part of TDS 7.4 that the site's SqlClient and LINQ to SQL use, and runs the statements on
// a SQLite file. Usage: SqlServer.exe PORT DATABASE_FILE SCHEMA_FILE
// The schema file (T-SQL) is run when the database file is new.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: SqlServer.exe PORT DATABASE_FILE SCHEMA_FILE");
                return 2;
            }
            int port = int.Parse(args[0]);
            string connectionString = "Data Source=" + args[1];
            if (!File.Exists(args[1]))
            {
                CreateDatabase(connectionString, File.ReadAllText(args[2]));
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(() => new TdsSession(client, connectionString).Run());
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private static void CreateDatabase(string connectionString, string schema)
        {
            using (SqliteConnection connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = "PRAGMA journal_mode=WAL";
                    command.ExecuteNonQuery();
                }
                foreach (string statement in SqlTranslator.Translate(schema))
                {
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = statement;
                        command.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}

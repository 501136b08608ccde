// Stand-in for SMO (Microsoft.SqlServer.Management.Smo / .Smo.Agent / .Common) as 002's
// SsisPackage uses it: a server reached through a connection, and its SQL Server Agent jobs. No
// SQL Server runs here, so the agent is kept in this process: jobs are created, given a target
// server and steps, listed, removed and started (a start is recorded; no step command is run,
// so a job stays Idle). The served SMO package does not fit (see the csproj).
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        public ServerConnection(SqlConnection sqlConnection)
        {
            this.SqlConnectionObject = sqlConnection ?? throw new ArgumentNullException(nameof(sqlConnection));
        }

        internal SqlConnection SqlConnectionObject { get; }

        /// <summary>The server\instance the connection names, without protocol prefix or port.</summary>
        internal string ServerInstance
        {
            get
            {
                string source = this.SqlConnectionObject.DataSource ?? string.Empty;
                int colon = source.IndexOf(':');
                if (colon >= 0 && colon < 4)
                {
                    source = source.Substring(colon + 1);
                }

                int comma = source.IndexOf(',');
                return (comma >= 0 ? source.Substring(0, comma) : source).Trim();
            }
        }
    }
}

namespace Microsoft.SqlServer.Management.Smo
{
    using Microsoft.SqlServer.Management.Common;
    using Microsoft.SqlServer.Management.Smo.Agent;

    public class Server
    {
        private static readonly Dictionary<string, JobServer> Agents = new Dictionary<string, JobServer>(StringComparer.OrdinalIgnoreCase);

        public Server(ServerConnection serverConnection)
        {
            this.ConnectionContext = serverConnection ?? throw new ArgumentNullException(nameof(serverConnection));
        }

        private ServerConnection ConnectionContext { get; }

        public string Name => this.ConnectionContext.ServerInstance;

        /// <summary>The computer name: the part before '\'; "." and "(local)" mean this machine.</summary>
        public string NetName
        {
            get
            {
                string host = this.Name.Split('\\')[0];
                return host == "." || host.Equals("(local)", StringComparison.OrdinalIgnoreCase) || host.Equals("localhost", StringComparison.OrdinalIgnoreCase)
                    ? Environment.MachineName
                    : host;
            }
        }

        /// <summary>The named instance (the part after '\'), empty for the default instance.</summary>
        public string InstanceName
        {
            get
            {
                string[] parts = this.Name.Split('\\');
                return parts.Length > 1 ? parts[1] : string.Empty;
            }
        }

        /// <summary>The server's SQL Server Agent, one per server name in this process.</summary>
        public JobServer JobServer
        {
            get
            {
                lock (Agents)
                {
                    JobServer agent;
                    if (!Agents.TryGetValue(this.Name, out agent))
                    {
                        agent = new JobServer(this);
                        Agents.Add(this.Name, agent);
                    }

                    return agent;
                }
            }
        }
    }
}

namespace Microsoft.SqlServer.Management.Smo.Agent
{
    using Microsoft.SqlServer.Management.Smo;

    public enum JobExecutionStatus
    {
        Idle = 4
    }

    public enum AgentSubSystem
    {
        Ssis = 11
    }

    public class JobServer
    {
        internal JobServer(Server parent)
        {
            this.Jobs = new JobCollection();
        }

        public JobCollection Jobs { get; }

        public void RemoveJobByID(Guid jobId)
        {
            if (!this.Jobs.Remove(jobId))
            {
                throw new InvalidOperationException("No job with ID " + jobId + " exists.");
            }
        }
    }

    /// <summary>The agent's created jobs; the name indexer gives null for an unknown name.</summary>
    public class JobCollection
    {
        private readonly List<Job> jobs = new List<Job>();

        public Job this[string name]
        {
            get
            {
                lock (this.jobs)
                {
                    return this.jobs.FirstOrDefault(j => string.Equals(j.Name, name, StringComparison.OrdinalIgnoreCase));
                }
            }
        }

        internal void Add(Job job)
        {
            lock (this.jobs)
            {
                if (this.jobs.Any(j => string.Equals(j.Name, job.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new InvalidOperationException("A job named '" + job.Name + "' already exists.");
                }

                this.jobs.Add(job);
            }
        }

        internal bool Remove(Guid jobId)
        {
            lock (this.jobs)
            {
                return this.jobs.RemoveAll(j => j.JobID == jobId) > 0;
            }
        }
    }

    public class Job
    {
        private readonly List<string> targetServers = new List<string>();
        private readonly List<JobStep> steps = new List<JobStep>();

        public Job(JobServer jobServer, string name)
        {
            this.Parent = jobServer ?? throw new ArgumentNullException(nameof(jobServer));
            this.Name = name;
            this.CurrentRunStatus = JobExecutionStatus.Idle;
        }

        private JobServer Parent { get; }

        public string Name { get; }

        public string Description { get; set; }

        /// <summary>Empty until the job is created.</summary>
        public Guid JobID { get; private set; }

        public JobExecutionStatus CurrentRunStatus { get; private set; }

        /// <summary>When the job was last started, or null.</summary>
        internal DateTime? LastRunDate { get; private set; }

        public void Create()
        {
            if (this.JobID != Guid.Empty)
            {
                throw new InvalidOperationException("The job '" + this.Name + "' is already created.");
            }

            this.JobID = Guid.NewGuid();
            this.Parent.Jobs.Add(this);
        }

        public void ApplyToTargetServer(string serverName)
        {
            this.CheckCreated();
            if (!this.targetServers.Contains(serverName, StringComparer.OrdinalIgnoreCase))
            {
                this.targetServers.Add(serverName);
            }
        }

        /// <summary>Records the start; the agent would then run the steps on the target server.</summary>
        public void Start()
        {
            this.CheckCreated();
            if (this.targetServers.Count == 0)
            {
                throw new InvalidOperationException("The job '" + this.Name + "' has no target server.");
            }

            if (this.steps.Count == 0)
            {
                throw new InvalidOperationException("The job '" + this.Name + "' has no steps.");
            }

            this.LastRunDate = DateTime.Now;
        }

        internal void AddStep(JobStep step)
        {
            this.CheckCreated();
            this.steps.Add(step);
        }

        private void CheckCreated()
        {
            if (this.JobID == Guid.Empty || this.Parent.Jobs[this.Name] != this)
            {
                throw new InvalidOperationException("The job '" + this.Name + "' does not exist on the server.");
            }
        }
    }

    public class JobStep
    {
        public JobStep(Job job, string name)
        {
            this.Parent = job ?? throw new ArgumentNullException(nameof(job));
            this.Name = name;
        }

        private Job Parent { get; }

        private string Name { get; }

        public AgentSubSystem SubSystem { get; set; }

        public string ProxyName { get; set; }

        public string Server { get; set; }

        public string Command { get; set; }

        public void Create()
        {
            if (string.IsNullOrEmpty(this.Command))
            {
                throw new InvalidOperationException("The job step '" + this.Name + "' has no command.");
            }

            this.Parent.AddStep(this);
        }
    }
}

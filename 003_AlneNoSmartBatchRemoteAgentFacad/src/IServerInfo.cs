/*
 * Contract for a remote service answering a ping and returning a snapshot of server statistics.
 */
namespace AlneNo.SmartBatch.RemoteAgentFacade {

    public interface IServerInfo {
        char[] Ping();
        AlneNo.SmartBatch.Data.RAServerData Item();
    }
}

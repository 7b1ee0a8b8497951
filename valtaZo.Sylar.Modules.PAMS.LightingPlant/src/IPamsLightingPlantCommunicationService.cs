/*
 * Contract for sending one lighting plant, addressed by host and port, either a state-change
 * command or a status poll.
 */
namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
    /// <summary>
    /// Issues HTTP requests.
    /// </summary>
    public interface IPamsLightingPlantCommunicationService
    {
        void SendStateChangeRequest(
            string host,
            int port,
            EngineState requestedGeneratorState,
            PamsLightingPlant role);

        void SendStatePollRequest(string host, int port, PamsLightingPlant role);
    }
}

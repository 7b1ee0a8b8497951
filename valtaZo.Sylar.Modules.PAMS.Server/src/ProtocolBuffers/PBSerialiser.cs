using valtaZo.Sylar.Infrastructure;


namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers
{
}

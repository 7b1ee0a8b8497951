namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
}

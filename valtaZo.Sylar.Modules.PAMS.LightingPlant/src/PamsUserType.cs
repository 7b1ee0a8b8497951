namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
}

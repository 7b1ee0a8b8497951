/*
 * Adds nothing to TimedStatusRecord; only the type sets these records apart.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server {
  public class PamsdUpTimedStatusRecord : TimedStatusRecord { }
}

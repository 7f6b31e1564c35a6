/*
 * An empty panel type, found and opened by its type name.
 */
using Belnolio.Panels;

public class GamePanel : WooPanel
{
}

/*
 * Entity for a post author, referenced from NewsPost through its Id.
 */
namespace ArcherLauncher.Backend.Models;

public class User
{
    public int Id { get; set; }
    public string Username { get; set; } = string.Empty;
}

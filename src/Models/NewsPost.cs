/*
 * Entity for a news post, where AuthorId is the foreign key and Author is an optional navigation
 * that stays null unless it is loaded.
 */
namespace ArcherLauncher.Backend.Models;

public class NewsPost
{
    public int Id { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Slug { get; set; } = string.Empty;
    public string Content { get; set; } = string.Empty;
    public DateTime PublishDate { get; set; }
    public bool IsPublished { get; set; }
    public int AuthorId { get; set; }
    public User? Author { get; set; }
}

/*
 * Exposes read-only HTTP endpoints under api/news for published news posts. Each action queries
 * the injected database context, keeps only posts with IsPublished set, loads the related Author,
 * and returns 200 with data, 404 when nothing matches, or 500 after logging any exception.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using ArcherLauncher.Backend.Data;
using ArcherLauncher.Backend.Models;

namespace ArcherLauncher.Backend.Controllers;

[ApiController]
[Route("api/[controller]")]
public class NewsController : ControllerBase
{
    private readonly ArcherDbContext _context;
    private readonly ILogger<NewsController> _logger;

    public NewsController(ArcherDbContext context, ILogger<NewsController> logger)
    {
        _context = context;
        _logger = logger;
    }

    [HttpGet]
    public async Task<ActionResult<IEnumerable<NewsPost>>> GetNews([FromQuery] int limit = 10)
    {
        try
        {
            // Ordering before Take makes the limit keep the newest posts: limit=3 returns the
            // three with the latest PublishDate, and limit=0 yields an empty list. Include still
            // applies even though it comes after Take.
            var newsPosts = await _context.NewsPosts
                .Where(n => n.IsPublished)
                .OrderByDescending(n => n.PublishDate)
                .Take(limit)
                .Include(n => n.Author)
                .ToListAsync();

            return Ok(newsPosts);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error retrieving news posts");
            return StatusCode(500, "An error occurred while retrieving news posts");
        }
    }

    [HttpGet("{slug}")]
    public async Task<ActionResult<NewsPost>> GetNewsPost(string slug)
    {
        try
        {
            // An unpublished post with a matching slug gets the same 404 as a slug that does not
            // exist.
            var newsPost = await _context.NewsPosts
                .Where(n => n.Slug == slug && n.IsPublished)
                .Include(n => n.Author)
                .FirstOrDefaultAsync();

            if (newsPost == null)
            {
                return NotFound($"News post with slug '{slug}' not found");
            }

            return Ok(newsPost);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error retrieving news post with slug {Slug}", slug);
            return StatusCode(500, "An error occurred while retrieving the news post");
        }
    }

    /// <summary>
    /// Literal route segments take precedence over the {slug} parameter, so GET api/news/latest
    /// reaches this action rather than GetNewsPost.
    /// </summary>
    [HttpGet("latest")]
    public async Task<ActionResult<NewsPost>> GetLatestNews()
    {
        try
        {
            var latestNews = await _context.NewsPosts
                .Where(n => n.IsPublished)
                .OrderByDescending(n => n.PublishDate)
                .Include(n => n.Author)
                .FirstOrDefaultAsync();

            if (latestNews == null)
            {
                return NotFound("No published news posts found");
            }

            return Ok(latestNews);
        }
        catch (Exception ex)
        {
            // The full exception detail goes only to the log, and the caller receives a fixed
            // message.
            _logger.LogError(ex, "Error retrieving latest news post");
            return StatusCode(500, "An error occurred while retrieving the latest news post");
        }
    }
}

/*
 * Integration tests that start the whole web app in memory against a private SQLite file and seed
 * two published posts and one draft by a single author. They then check the news endpoints over
 * HTTP. The constructor overrides the connection string before creating the client, so startup
 * builds the schema in that file before seeding. The tests cover the limit, newest-first ordering,
 * included authors, hidden drafts, the exact not-found text and the generic error when the table
 * is gone.
 */
using System.Net;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ArcherLauncher.Backend.Data;
using ArcherLauncher.Backend.Models;

namespace ArcherLauncher.Backend.Tests;

public class NewsControllerTests : IDisposable
{
    /// <summary>
    /// xUnit creates a fresh instance per test, so each test gets its own temp database file, which
    /// Dispose deletes.
    /// </summary>
    private readonly string _databasePath = Path.GetTempFileName();
    private readonly WebApplicationFactory<Program> _factory;
    private readonly HttpClient _client;

    public NewsControllerTests()
    {
        _factory = new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
            builder.UseSetting("ConnectionStrings:Default", $"Data Source={_databasePath}"));
        _client = _factory.CreateClient();
        // One shared User instance makes EF insert a single author row, which all three posts
        // reference.
        var author = new User { Username = "ada" };
        // Only the month varies the publish date, so the draft is newest (3), then "new" (2), then
        // "old" (1).
        NewsPost Post(string slug, int month, bool isPublished) =>
            new() { Slug = slug, PublishDate = new DateTime(2026, month, 1), IsPublished = isPublished, Author = author };
        // Seeding must follow CreateClient, because starting the host is what runs EnsureCreated
        // on the temp file.
        WithContext(context =>
        {
            context.NewsPosts.AddRange(Post("old", 1, true), Post("new", 2, true), Post("draft", 3, false));
            context.SaveChanges();
        });
    }

    private void WithContext(Action<ArcherDbContext> action)
    {
        // A new scope per call gives a fresh context that is disposed afterwards, so entities
        // tracked here don't carry into later calls.
        using var scope = _factory.Services.CreateScope();
        action(scope.ServiceProvider.GetRequiredService<ArcherDbContext>());
    }

    [Fact]
    public async Task ListHonoursLimitAndDefaultNewestFirstWithAuthor()
    {
        var limited = await _client.GetFromJsonAsync<List<NewsPost>>("/api/news?limit=1");
        var all = await _client.GetFromJsonAsync<List<NewsPost>>("/api/news");

        Assert.Equal("new", Assert.Single(limited!).Slug);
        // The order is expected newest first and leaves out the draft, even though the draft has
        // the latest date.
        Assert.Equal(["new", "old"], all!.Select(n => n.Slug));
        Assert.All(all!, n => Assert.Equal("ada", n.Author!.Username));
    }

    [Fact]
    public async Task PostBySlugIsReturnedWithAuthor()
    {
        var post = await _client.GetFromJsonAsync<NewsPost>("/api/news/old");

        Assert.Equal("old", post!.Slug);
        Assert.Equal("ada", post.Author!.Username);
    }

    [Theory]
    [InlineData("draft")]
    [InlineData("unknown")]
    public async Task DraftOrUnknownSlugIsNotFound(string slug)
    {
        var response = await _client.GetAsync($"/api/news/{slug}");

        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        // The body is expected to be this exact plain text, the same for a draft as for a slug
        // that doesn't exist.
        Assert.Equal($"News post with slug '{slug}' not found", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task LatestSkipsNewerDraft()
    {
        // If "latest" were treated as a slug, the request would return 404 and this call would
        // throw, so the test also checks routing.
        var post = await _client.GetFromJsonAsync<NewsPost>("/api/news/latest");

        Assert.Equal("new", post!.Slug);
    }

    [Fact]
    public async Task ListAnswersGenericErrorWhenDatabaseFails()
    {
        // Dropping the table through a separate context makes the app's next query fail, which
        // exercises the 500 response.
        WithContext(context => context.Database.ExecuteSqlRaw("DROP TABLE NewsPosts"));

        var response = await _client.GetAsync("/api/news");

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Equal("An error occurred while retrieving news posts", await response.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// The host is shut down before its database file is deleted.
    /// </summary>
    public void Dispose()
    {
        _factory.Dispose();
        File.Delete(_databasePath);
    }
}

/*
 * Entity Framework Core context that exposes news posts as a queryable, saveable set over
 * whichever database is configured.
 */
using Microsoft.EntityFrameworkCore;
using ArcherLauncher.Backend.Models;

namespace ArcherLauncher.Backend.Data;

public class ArcherDbContext : DbContext
{
    public ArcherDbContext(DbContextOptions<ArcherDbContext> options)
        : base(options)
    {
    }

    public DbSet<NewsPost> NewsPosts => Set<NewsPost>();
}

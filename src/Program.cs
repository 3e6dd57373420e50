/*
 * Registers controllers and a SQLite-backed ArcherDbContext, creates the schema once at startup in
 * a short-lived scope, then serves the controller routes.
 */
using Microsoft.EntityFrameworkCore;
using ArcherLauncher.Backend.Data;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllers();
builder.Services.AddDbContext<ArcherDbContext>(options =>
    options.UseSqlite(builder.Configuration.GetConnectionString("Default") ?? "Data Source=backend.db"));

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    // EnsureCreated builds tables from the model only when the database has none and does not
    // change an existing schema.
    scope.ServiceProvider.GetRequiredService<ArcherDbContext>().Database.EnsureCreated();
}
app.MapControllers();
app.Run();

public partial class Program
{
}

// Пример хоста: файл документов (настройка Documents) загружается в SearchContext и отдается как индекс "documents"
using System.Text.Json;
using Cyriren.Search.Server;
using Cyriren.SearchEngine;

// Reads the data file named by the Documents setting, or documents.json beside the app, with web
// JSON options, then adds its token definitions and each document to one in-memory context before
// the host is built, so a missing or unreadable file stops startup before any endpoint is mapped.
var builder = WebApplication.CreateBuilder(args);
var path = builder.Configuration["Documents"] ?? Path.Combine(AppContext.BaseDirectory, "documents.json");
var data = JsonSerializer.Deserialize<DataFile>(File.ReadAllText(path), JsonSerializerOptions.Web)!;
var context = new SearchContext(data.TokenDefinitions);
foreach (var document in data.Documents)
    context.AddDocument(document.Id, document.CreationDate, document.Tokens);

// The resolver ignores its argument and hands back the same context on every call for index
// "documents".
builder.Services.AddSearchApiServices(options => options.UseContextResolver("documents", _ => context));
var app = builder.Build();
app.UseSearchApi("api/search", requireAuthorization: false);
app.Run();

record DataFile(TokenDefinitionEntry[] TokenDefinitions, DataDocument[] Documents);

record DataDocument(Guid Id, DateTime CreationDate, TokenEntry[] Tokens);

// Stand-in for the game's web server: answers bonus codes and the server info from data.json beside it,
// on 127.0.0.1 only. The game reaches it through the http_proxy setting, so it also answers the
// absolute-URL requests that a proxy receives. Usage: Server [port], 5080 by default.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

WebApplication app = WebApplication.Create();
string port = args.Length > 0 ? args[0] : "5080";
app.Urls.Add("http://127.0.0.1:" + port);
JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
var redeemed = new ConcurrentDictionary<string, bool>();

app.MapGet("/index.php/bonus/get", (string code) =>
{
    JsonNode bonus = data["codes"][code ?? string.Empty];
    if (bonus == null) bonus = new JsonObject { ["error"] = -2 };
    else if (bonus["error"] == null && !redeemed.TryAdd(code, true)) bonus = new JsonObject { ["error"] = -3 };
    return Results.Text(new JsonObject { ["Bonus"] = bonus.DeepClone() }.ToJsonString(), "application/json");
});

app.MapGet("/index.php/info/get", (string package_name, string key) => Results.Text(data["info"].ToJsonString(), "application/json"));

app.Run();

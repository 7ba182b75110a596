// Stand-in of the company servers: the intranet (REST services and web pages), the update status, the identity
// token endpoint and Microsoft Graph. Its data comes from data.json beside it (or --data=<file>) and changes in
// memory; every answer is computed from that data and the signed-in employee (its bearer token, or without one the session cookie the profile sets). GET /__log lists the requests received, DELETE /__log takes them; POST /__reset reloads the data;
// POST /__update/{platform} with a status JSON replaces that platform's update status.
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.WebUtilities;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var dataFile = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var data = new Data(dataFile);
var log = new ConcurrentQueue<JsonObject>();
var gate = new SemaphoreSlim(1);

app.Use(async (ctx, next) =>
{
    await gate.WaitAsync();
    try
    {
        var req = ctx.Request;
        req.Path = Regex.Replace(req.Path.Value ?? "/", "/{2,}", "/");
        var path = req.Path.Value!;
        if (path.StartsWith("/__"))
        {
            await next();
            return;
        }
        var buffer = new MemoryStream();
        await req.Body.CopyToAsync(buffer);
        var body = buffer.ToArray();
        var type = req.ContentType ?? "";
        var p = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var q in req.Query)
        {
            p[q.Key] = q.Value.ToString();
        }
        JsonNode? json = null;
        if (type.Contains("form-urlencoded"))
        {
            foreach (var f in QueryHelpers.ParseQuery(Encoding.UTF8.GetString(body)))
            {
                p[f.Key] = f.Value.ToString();
            }
        }
        else if (type.Contains("json") && body.Length > 0)
        {
            try
            {
                json = JsonNode.Parse(body);
            }
            catch (JsonException)
            {
            }
            foreach (var kv in json as JsonObject ?? new JsonObject())
            {
                if (kv.Value is JsonValue v)
                {
                    p[kv.Key] = Tools.Str(v);
                }
            }
        }
        var auth = req.Headers.Authorization.ToString();
        // Any unexpired token issued here opens every path, Graph included, whereas Graph accepts
        // only a Microsoft identity platform access token issued for Graph as its audience.
        var emp = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? data.ByToken(auth[7..].Trim())
            : auth == "" ? data.Sessions.GetValueOrDefault(req.Cookies["JSESSIONID"] ?? "") : null;
        ctx.Items["p"] = p;
        ctx.Items["json"] = json;
        ctx.Items["body"] = body;
        ctx.Items["emp"] = emp;
        var entry = new JsonObject
        {
            ["method"] = req.Method,
            ["path"] = path,
            ["query"] = req.QueryString.Value ?? "",
            ["body"] = type.StartsWith("image/") ? $"<{body.Length} bytes {type}>" : Encoding.UTF8.GetString(body)
        };
        log.Enqueue(entry);
        while (log.Count > 500)
        {
            log.TryDequeue(out _);
        }
        if (emp == null && !Tools.IsPublic(path))
        {
            // Without a valid token this stub answers 401 with an empty body, whereas Microsoft
            // Graph also sends a JSON error whose code is InvalidAuthenticationToken.
            ctx.Response.StatusCode = 401;
            ctx.Response.Headers.WWWAuthenticate = "Bearer";
        }
        else
        {
            await next();
        }
        entry["status"] = ctx.Response.StatusCode;
    }
    finally
    {
        gate.Release();
    }
});
app.UseRouting();

Emp E(HttpContext c) => (Emp)c.Items["emp"]!;
string P(HttpContext c, string key) => ((Dictionary<string, string>)c.Items["p"]!).GetValueOrDefault(key) ?? "";
IResult J(object? value, int status = 200) => Results.Text(JsonSerializer.Serialize(value, Tools.Json), "application/json", Encoding.UTF8, status);
bool Shown(JsonNode? node, Emp? e) => node?["countries"] is not JsonArray countries || countries.Any(x => x!.GetValue<string>() == e?.S("country"));

// Request log for tests
app.MapGet("/__log", () => J(log.ToArray()));
app.MapDelete("/__log", () =>
{
    var taken = new List<JsonObject>();
    while (log.TryDequeue(out var entry))
    {
        taken.Add(entry);
    }
    return J(taken);
});
app.MapPost("/__reset", () =>
{
    data = new Data(dataFile);
    log.Clear();
    return Results.Ok();
});
app.MapPost("/__update/{platform}", async (string platform, HttpRequest r) =>
{
    data.Root["update"]![platform] = await r.ReadFromJsonAsync<JsonNode>();
    return Results.Ok();
});

// Identity and Microsoft Graph
app.MapPost("/{tenant}/oauth2/v2.0/token", (HttpContext c) =>
{
    // The tenant segment, client_id and scope are ignored here, whereas the Microsoft identity
    // platform checks the tenant and refuses a token request that lacks client_id.
    var e = P(c, "grant_type") switch
    {
        "password" => data.Employees.FirstOrDefault(x => x.Account.Equals(P(c, "username"), StringComparison.OrdinalIgnoreCase) && x.S("password") == P(c, "password")),
        "refresh_token" => data.Refresh.GetValueOrDefault(P(c, "refresh_token")),
        _ => null
    };
    if (e == null)
    {
        // An unknown or missing grant_type also ends here as invalid_grant, whereas the identity
        // platform, following OAuth 2.0, answers unsupported_grant_type. Its error bodies also
        // carry error_codes, timestamp, trace_id and correlation_id, which this stub leaves out.
        return J(new { error = "invalid_grant", error_description = "The account, password or refresh token is not valid." }, 400);
    }
    // These tokens are random hex strings that only this server can look up, while the identity
    // platform issues access tokens for Graph as signed JWTs.
    var access = Tools.NewToken();
    var refresh = Tools.NewToken();
    data.Access[access] = (e, DateTime.UtcNow.AddHours(1));
    // Refresh tokens issued here stay valid for as long as the server runs, while the identity
    // platform gives refresh tokens a limited lifetime and can revoke them.
    data.Refresh[refresh] = e;
    // The reply adds username and name, which the identity platform's token response does not
    // contain (it carries them in an ID token when openid is requested). It also leaves out scope
    // and ext_expires_in.
    return J(new { token_type = "Bearer", access_token = access, expires_in = 3600, refresh_token = refresh, username = e.Account, name = e.S("name") });
});
// Graph's user object carries more properties and an @odata.context. Here only four are given, and
// id is a GUID made from an MD5 hash of the account rather than the directory's object id.
app.MapGet("/v1.0/me", (HttpContext c) => J(new { id = Tools.Guid(E(c).Account), displayName = E(c).S("name"), mail = E(c).Account, userPrincipalName = E(c).Account }));
app.MapGet("/v1.0/me/photo/$value", (HttpContext c) => E(c).Photo is byte[] photo
    ? Results.Bytes(photo, "image/jpeg")
    : J(new { error = new { code = "ImageNotFound", message = "The photo wasn't found." } }, 404));
app.MapPut("/v1.0/me/photo/$value", (HttpContext c) =>
{
    var photo = (byte[])c.Items["body"]!;
    // Only an empty body is refused here, whatever its content type or size. Graph requires an
    // image content type such as image/jpeg and limits a request to 4 MB.
    if (photo.Length == 0)
    {
        return J(new { error = new { code = "ErrorInvalidRequest", message = "The photo is empty." } }, 400);
    }
    E(c).Photo = photo;
    return Results.Ok();
});

// Update status, profile, legal notice, password, countries
app.MapGet("/dam/GLOBAL/public/Guia-App-Intranet/{platform}/status_app.json", (string platform) =>
    data.Root["update"]?[platform] is JsonNode status ? J(status) : Results.NotFound());
app.MapGet("/v2/mobile/jsonprofile", (HttpContext c) =>
{
    var session = Tools.NewToken();
    data.Sessions[session] = E(c);
    c.Response.Cookies.Append("JSESSIONID", session);
    return J(E(c).Profile());
});
app.MapGet("/.rest/avisoLegal/v1/getAvisoLegal", (HttpContext c) =>
{
    var e = E(c);
    var notice = data.Root["avisoLegal"]!;
    var lang = P(c, "lang") is { Length: > 0 } l ? l.ToLowerInvariant() : e.S("lang");
    var codigo = Tools.S(notice, "codigo");
    var o = new JsonObject
    {
        ["jcr:uuid"] = Tools.Guid("avisoLegal" + codigo),
        ["jcr:primaryType"] = "mgnl:content",
        ["mgnl:template"] = "intranetalvatec:pages/avisoLegal",
        ["codigoavisolegal"] = codigo
    };
    foreach (var field in new[] { "titulo", "mensaje", "boton" })
    {
        o[field] = Tools.Lang(notice[field], lang);
        foreach (var suffix in new[] { "en", "fr", "de", "pt", "pt_BR" })
        {
            o[$"{field}_{suffix}"] = Tools.Lang(notice[field], suffix);
            o[$"codigoavisolegal_{suffix}"] = long.Parse(codigo);
        }
    }
    o["elements"] = new JsonArray(notice["elements"]!.AsArray()
        .Where(x => Tools.S(x, "country") is var country && (country == "ALL" || country == e.S("country")))
        .Select(x => (JsonNode)new JsonObject
        {
            ["jcr:uuid"] = Tools.Guid("avisoLegal/" + Tools.S(x, "name")),
            ["name"] = Tools.S(x, "name"),
            ["country"] = Tools.S(x, "country"),
            ["texto"] = Tools.S(x, "texto"),
            ["obligatorio"] = Tools.Flag(x, "obligatorio")
        }).ToArray());
    return J(o);
});
app.MapPost("/.rest/avisoLegal/v1/setAvisoLegal", (HttpContext c) =>
{
    E(c).D["avisoLegal"] = true;
    return J(new { success = true, codigoavisolegal = Tools.S(data.Root["avisoLegal"], "codigo"), usuario = E(c).S("usuario") });
});
app.MapPost("/commonservices/password", (HttpContext c) =>
{
    var e = data.Employees.FirstOrDefault(x => x.S("employecode").Equals(P(c, "cod_empleado").Trim(), StringComparison.OrdinalIgnoreCase));
    var dni = Regex.Replace(P(c, "dni").Trim(), "(NIF|NIE)$", "", RegexOptions.IgnoreCase);
    if (e == null || !dni.Equals(e.S("dni"), StringComparison.OrdinalIgnoreCase) || P(c, "num_ss").Replace(" ", "") != e.S("num_ss")
        || P(c, "fec_nacim") != DateTime.ParseExact(e.S("birth"), "yyyy-MM-dd", CultureInfo.InvariantCulture).ToString("dMMyyyy"))
    {
        return J(new { Responsecode = "ko", Message = "Los datos no corresponden a ningún empleado." });
    }
    if (P(c, "password").Length < 8)
    {
        return J(new { Responsecode = "ko", Message = "La contraseña debe tener al menos 8 caracteres." });
    }
    e.D["password"] = P(c, "password");
    return J(new { Responsecode = "ok", Message = "Contraseña cambiada." });
});
app.MapGet("/.rest/info/v1/paises", (HttpContext c) => J(data.Root["countries"]!.AsArray().Select(x => new
{
    countryr = Tools.Lang(x!["names"], P(c, "lang").ToLowerInvariant()),
    countryk = Tools.S(x, "code"),
    language = Tools.S(x, "language"),
    domain = Tools.S(x, "domain"),
    enabled = Tools.Flag(x, "enabled")
})));

// Menus
app.MapGet("/{lang}/intranetalvatec/mobile/jsonmenu", (string lang, HttpContext c) =>
{
    var e = E(c);
    var menus = data.Root["menus"]!;
    var kind = P(c, "menu").ToLowerInvariant();
    if (kind is not ("inferior" or "lateral"))
    {
        return J(new { error = "Unknown menu" }, 400);
    }
    JsonObject Item(JsonNode n)
    {
        var o = new JsonObject { ["icon"] = Tools.S(n, "icon"), ["label"] = Tools.S(n, "label"), ["href"] = Tools.S(n, "href").Replace("{lang}", lang) };
        if (n["subitem"] is JsonArray sub)
        {
            o["subitem"] = new JsonArray(sub.Where(x => Shown(x, e)).Select(x => (JsonNode)new JsonObject { ["item"] = Item(x!) }).ToArray());
        }
        return o;
    }
    return J(new JsonObject
    {
        ["menu"] = new JsonObject { ["principal"] = new JsonArray(menus[kind]!.AsArray().Where(x => Shown(x, e)).Select(x => (JsonNode)new JsonObject { ["item"] = Item(x!) }).ToArray()) },
        ["secundario"] = new JsonArray(menus["secundario"]!.AsArray().Where(x => Shown(x, e)).Select(x => (JsonNode)new JsonObject
        {
            ["item"] = new JsonObject
            {
                ["refid"] = Tools.S(x, "refid"),
                ["secciones"] = new JsonArray(x!["secciones"]!.AsArray().Where(s => Shown(s, e)).Select(s => (JsonNode)new JsonObject { ["seccion"] = Item(s!) }).ToArray())
            }
        }).ToArray())
    });
});

// News, likes, comments
app.MapGet("/.rest/news", (HttpContext c) =>
{
    HashSet<string> Set(string key) => P(c, key).Split('|').Select(x => x.Trim().Trim('"')).Where(x => x != "").ToHashSet(StringComparer.OrdinalIgnoreCase);
    IEnumerable<News> q = data.News;
    if (Set("rol") is { Count: > 0 } roles)
    {
        q = q.Where(n => roles.Contains(n.Rol));
    }
    if (Set("filtroArea") is { Count: > 0 } areas)
    {
        q = q.Where(n => n.Areas.Any(areas.Contains));
    }
    if (Set("filtroPais") is { Count: > 0 } paises)
    {
        q = q.Where(n => n.Paises.Any(paises.Contains));
    }
    if (Set("jcrCountry") is { Count: > 0 } countries)
    {
        q = q.Where(n => countries.Contains(n.Country));
    }
    if (P(c, "jcrDescription[like]") is { Length: > 0 } description)
    {
        q = q.Where(n => Tools.Like(n.Text, description));
    }
    if (P(c, "jcrTitle[like]") is { Length: > 0 } title)
    {
        q = q.Where(n => Tools.Like(n.Title, title));
    }
    if (P(c, "q") is { Length: > 0 } text)
    {
        q = q.Where(n => (n.Title + " " + Regex.Replace(n.Text, "<[^>]+>", " ")).Contains(text, StringComparison.OrdinalIgnoreCase));
    }
    var order = P(c, "orderBy").Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var desc = order.Length == 0 || order.Length > 1 && order[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
    Func<News, object> key = order.FirstOrDefault() == "jcrTitle" ? n => n.Title : n => n.Date;
    q = desc ? q.OrderByDescending(key) : q.OrderBy(key);
    var offset = int.TryParse(P(c, "offset"), out var o) ? Math.Max(o, 0) : 0;
    var limit = int.TryParse(P(c, "limit"), out var l) && l > 0 ? l : 10;
    return J(new JsonObject { ["results"] = new JsonArray(q.Skip(offset).Take(limit).Select(n => (JsonNode)n.Json()).ToArray()) });
});
app.MapGet("/commonservices/likes", (HttpContext c) =>
{
    if (data.FindNews(P(c, "likeref")) is not News n)
    {
        return J(new { error = "Unknown likeref" }, 404);
    }
    var account = E(c).Account;
    if (Tools.IsTrue(P(c, "click")))
    {
        n.Likes.Add(account);
        return J(new { count = n.Likes.Count, like = 1 });
    }
    return J(new { count = n.Likes.Count.ToString(), like = n.Likes.Contains(account) ? "1" : "0" });
});
app.MapGet("/.rest/commenting/v1/comments/today/{id?}", (string? id) => J(data.FindNews(id ?? "")?.Comments.Count ?? 0));
app.MapGet("/.rest/comments", (HttpContext c) =>
{
    if ((data.FindNews(P(c, "reference")) ?? data.FindNews(P(c, "id"))) is not News n)
    {
        return J(new JsonObject { ["results"] = null });
    }
    var path = "/noticias" + n.Path;
    var thread = new JsonObject
    {
        ["@name"] = n.Name,
        ["@path"] = path,
        ["@id"] = Tools.Guid(path),
        ["@nodeType"] = "mgnl:thread",
        ["lastMessage"] = n.Comments.LastOrDefault()?.Text,
        ["locked"] = false,
        ["reference"] = n.Path,
        ["firstMessage"] = n.Comments.FirstOrDefault()?.Text,
        ["title"] = n.Title,
        ["@nodes"] = Tools.Arr(n.Comments.Select(x => x.Id))
    };
    foreach (var x in n.Comments)
    {
        thread[x.Id] = new JsonObject
        {
            ["@name"] = x.Id,
            ["@path"] = $"{path}/{x.Id}",
            ["@id"] = Tools.Guid($"{path}/{x.Id}"),
            ["@nodeType"] = "mgnl:message",
            ["authorId"] = x.Author,
            ["content"] = x.Text,
            ["creationDate"] = x.Date,
            ["@nodes"] = new JsonArray()
        };
    }
    return J(new JsonObject { ["results"] = thread });
});
app.MapPost("/intranetalvatec/noticias/todaydetails.html", (HttpContext c) =>
{
    var n = data.FindNews(P(c, "todayRef"));
    var text = P(c, "messageText").Trim();
    if (n == null || text == "")
    {
        return Results.BadRequest();
    }
    var comment = new Comment("c" + (n.Comments.Count + 1), E(c).S("name"), text, DateTimeOffset.Now);
    n.Comments.Add(comment);
    return J(comment.Id);
});

// Notifications
app.MapGet("/.rest/announces/v1/announces_not_read", (HttpContext c) =>
    J(E(c).Notes.Where(n => !Tools.Flag(n, "read") && !Tools.Flag(n, "dismissed")).OrderByDescending(n => n["date"]!.GetValue<DateTime>()).Select(Tools.Note)));
app.MapGet("/.rest/announces/v1/announces_read", (HttpContext c) =>
    J(E(c).Notes.Where(n => Tools.Flag(n, "read") && !Tools.Flag(n, "dismissed")).OrderByDescending(n => n["date"]!.GetValue<DateTime>()).Select(Tools.Note)));
app.MapGet("/commonservices/notifications", (HttpContext c) =>
{
    if (E(c).Notes.FirstOrDefault(x => Tools.S(x, "id") == P(c, "notifyuuid")) is not JsonObject n)
    {
        return J("Notificación no encontrada", 404);
    }
    if (P(c, "buttons") is { Length: > 0 } button)
    {
        if (Tools.List(n["buttons"])?.Contains(button) != true)
        {
            return J("Respuesta no válida", 400);
        }
        n["selectedButton"] = button;
    }
    n["read"] = true;
    if (Tools.IsTrue(P(c, "descartada")))
    {
        n["dismissed"] = true;
    }
    return J(Tools.Flag(n, "dismissed") ? "descartada" : "leida");
});

// Payslips and the payslip history
app.MapGet("/.rest/nominas/v1/lista_nominas", (HttpContext c) =>
{
    var e = E(c);
    var type = P(c, "tp_Nomina");
    var datesOk = Tools.TryDate(P(c, "fec_Ini"), out var from) & Tools.TryDate(P(c, "fec_Fin"), out var to);
    var error = Tools.S(e.D["payslips"], "error") is { Length: > 0 } refused ? refused : !datesOk ? "Las fechas no son válidas." : from > to ? "La fecha de inicio es posterior a la de fin." : type is not ("" or "01" or "02" or "03") ? "El tipo de nómina no es válido." : "";
    var list = error != "" ? new List<Nomina>() : e.Nominas.Where(n => n.Date.Date >= from.Date && n.Date.Date <= to.Date && (type == "" || n.Tipo == type)).OrderByDescending(n => n.Date).ToList();
    return J(new
    {
        p_listado_nominas = list.Select(n => new
        {
            p_Liquido = Tools.Money(n.Devengo - n.Retenido),
            p_Or_Paga_Empl = n.OrPagaEmpl,
            p_Fec_Nomina = Tools.F(n.Date),
            p_Tp_Nomina = n.Tipo,
            p_Or_Empleado = "1",
            p_Or_Paga = n.OrPaga,
            p_Moneda = "EUR",
            p_Devengo = Tools.Money(n.Devengo),
            p_Retenido = Tools.Money(n.Retenido)
        }),
        p_Id_Empleado = e.S("employecode"),
        p_Id_Organization = e.S("company_code"),
        p_Error = error,
        p_Error_Code = error == "" ? "0" : "1"
    });
});
app.MapGet("/.rest/nominas/v1/pdf_nomina", (HttpContext c) =>
{
    var e = E(c);
    Tools.TryDate(P(c, "fec_Nomina"), out var date);
    var n = e.Nominas.FirstOrDefault(x => x.Date.Date == date.Date && x.OrPaga == P(c, "or_Paga") && x.OrPagaEmpl == P(c, "or_Paga_Empl") && P(c, "or_Empleado") == "1");
    if (n == null)
    {
        return Results.NotFound();
    }
    var pdf = Tools.Pdf($"Alvatec - Nómina {Tools.TipoNomina(n.Tipo)}", new[]
    {
        $"Empresa: {e.S("company")} ({e.S("company_code")})",
        $"Empleado: {e.S("name")} ({e.S("employecode")})",
        $"NIF: {e.S("dni")}    N. Seguridad Social: {e.S("num_ss")}",
        $"Puesto: {e.S("etitle")}    Delegación: {e.S("delegation")}",
        $"Fecha de la nómina: {n.Date:dd/MM/yyyy}",
        $"Total devengado: {Tools.Money(n.Devengo)} EUR",
        $"Total a deducir: {Tools.Money(n.Retenido)} EUR",
        $"Líquido a percibir: {Tools.Money(n.Devengo - n.Retenido)} EUR"
    });
    return Results.File(pdf, "application/pdf", $"nomina-{n.Date:yyyyMMdd}-{n.OrPagaEmpl}.pdf");
});
app.MapGet("/ssotoken", (HttpContext c) =>
{
    var ticket = Tools.NewToken();
    data.Tickets[ticket] = E(c);
    return J(new { twt = ticket });
});
app.MapGet("/commonservices/access/sso/meta4/consultanomina", (HttpContext c) =>
{
    if (!data.Tickets.TryGetValue(P(c, "tkt"), out var e))
    {
        return Tools.Html("Sesión no válida", "<p>El enlace no es válido o ha caducado.</p>", 401);
    }
    var rows = e.Nominas.OrderByDescending(n => n.Date).Select(n =>
        $"<tr><td>{n.Date:dd/MM/yyyy}</td><td>{Tools.TipoNomina(n.Tipo)}</td><td>{Tools.Money(n.Devengo)}</td><td>{Tools.Money(n.Retenido)}</td><td>{Tools.Money(n.Devengo - n.Retenido)}</td></tr>");
    return Tools.Html($"Histórico de nóminas - {e.S("name")}",
        $"<table><tr><th>Fecha</th><th>Tipo</th><th>Devengado</th><th>Retenido</th><th>Líquido</th></tr>{string.Join("", rows)}</table>");
});

// Schedule, availability, on-demand offers
app.MapGet("/.rest/cuadrante/v2/consultar", (HttpContext c) =>
{
    var e = E(c);
    if (!Tools.TryDate(P(c, "fec_ini"), out var from) || !Tools.TryDate(P(c, "fec_fin"), out var to) || to < from)
    {
        return J(new { error = "Las fechas no son válidas." }, 400);
    }
    to = to.Date.AddDays(1);
    var supervisor = e.D["supervisor"];
    return J(new JsonObject
    {
        ["employeeSupervisorCode"] = Tools.S(supervisor, "code"),
        ["maximumUpdateDate"] = Tools.MonthEnd(Tools.Today, 1),
        ["supervisorPhone"] = Tools.S(supervisor, "phone"),
        ["supervisorEmail"] = Tools.S(supervisor, "email"),
        ["supervisorName"] = Tools.S(supervisor, "name"),
        ["shiftList"] = new JsonArray(e.Shifts.Where(s => s.Start >= from && s.Start < to).OrderBy(s => s.Start).Select(s => (JsonNode)s.Json()).ToArray()),
        ["availabilityList"] = new JsonArray(e.Avail.Where(a => a.Start >= from && a.Start < to).OrderBy(a => a.Start).Select(a => (JsonNode)new JsonObject
        {
            ["idCountry"] = e.S("country"),
            ["codEmployee"] = e.S("employecode"),
            ["idCompany"] = a.Company,
            ["listAvailableTimes"] = null,
            ["dateImputation"] = a.Start.ToString("yyyy-MM-dd"),
            ["startTime"] = Tools.F(a.Start),
            ["endTime"] = Tools.F(a.End)
        }).ToArray())
    });
});
app.MapPost("/.rest/cuadrante/v2/disponibilidad", (HttpContext c) =>
{
    var e = E(c);
    var request = c.Items["json"] as JsonObject;
    IResult Refuse(int status, string message) => J(new { dataResponse = (object?)null, dataRequest = request, statusResponse = new { message, status = status.ToString() } }, status);
    if (!e.Bool("activeAvailability"))
    {
        return Refuse(403, "La disponibilidad no está activa para este empleado.");
    }
    if (request?["listDateImputation"] is not JsonArray dates)
    {
        return Refuse(400, "Falta listDateImputation.");
    }
    var company = Tools.S(request, "IdCompany") is { Length: > 0 } id ? id : e.S("company_code");
    var days = new Dictionary<DateTime, List<Slot>>();
    foreach (var d in dates)
    {
        if (!Tools.TryDate(Tools.S(d, "DateImputation"), out var day))
        {
            return Refuse(400, "La fecha no es válida.");
        }
        var slots = days.TryGetValue(day.Date, out var list) ? list : days[day.Date] = new List<Slot>();
        foreach (var t in d!["listAvailableTimes"] as JsonArray ?? new JsonArray())
        {
            if (!Tools.TryTime(day.Date, Tools.S(t, "StartTime"), out var start) || !Tools.TryTime(day.Date, Tools.S(t, "EndTime"), out var end))
            {
                return Refuse(400, "La hora no es válida.");
            }
            if (end <= start && end.TimeOfDay == TimeSpan.Zero)
            {
                end = end.Date.AddDays(1);
            }
            if (end <= start)
            {
                return Refuse(400, "La hora de fin es anterior a la de inicio.");
            }
            if (slots.Any(s => start < s.End && s.Start < end))
            {
                return Refuse(409, "Las franjas de disponibilidad no pueden coincidir.");
            }
            if (e.Shifts.Any(s => s.Overlaps(start, end)))
            {
                return Refuse(409, "La disponibilidad no puede coincidir con un turno.");
            }
            slots.Add(new Slot(company, start, end));
        }
    }
    foreach (var (day, slots) in days)
    {
        e.Avail.RemoveAll(a => a.Company == company && a.Start.Date == day);
        e.Avail.AddRange(slots);
    }
    return J(new
    {
        dataResponse = new { codEmployee = e.S("employecode"), idCompany = company, days = days.Count, slots = days.Values.Sum(x => x.Count) },
        dataRequest = request,
        statusResponse = new { message = "OK", status = "200" }
    });
});
Offer? FindOffer(HttpContext c) => E(c).Offers.FirstOrDefault(o => o.Id == P(c, "offerID") && (P(c, "event") == "" || o.Event == P(c, "event")));
var getOrPost = new[] { "GET", "POST" };
app.MapMethods("/.rest/empleado/v2/getOfferDetail", getOrPost, (HttpContext c) => FindOffer(c) is Offer o ? J(o.Json()) : J(null, 404));
app.MapMethods("/.rest/empleado/v2/setUserAccept", getOrPost, (HttpContext c) =>
{
    if (FindOffer(c) is not Offer o)
    {
        return J(new { success = false, errorMessage = "No se ha encontrado la oferta." }, 404);
    }
    if (o.State != "STATE00002")
    {
        return J(new { success = false, errorMessage = $"La oferta ya no está pendiente ({o.State})." });
    }
    if (Tools.IsTrue(P(c, "accepted")))
    {
        o.State = "STATE00003";
        E(c).Shifts.Add(o.Shift);
        E(c).Avail.RemoveAll(a => o.Shift.Overlaps(a.Start, a.End));
    }
    else
    {
        o.State = "STATE00004";
    }
    return J(new { success = true, errorMessage = (string?)null });
});
app.MapMethods("/.rest/empleado/v2/setGeoposition", getOrPost, (HttpContext c) =>
{
    if (FindOffer(c) is not Offer o)
    {
        return J(new { success = false, errorMessage = "No se ha encontrado la oferta.", geopositioning = false }, 404);
    }
    if (o.State != "STATE00003")
    {
        return J(new { success = false, errorMessage = "La oferta no está aceptada.", geopositioning = false });
    }
    if (!double.TryParse(P(c, "latitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
        || !double.TryParse(P(c, "longitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
    {
        return J(new { success = false, errorMessage = "La posición no es válida.", geopositioning = true }, 400);
    }
    o.Positions.Add((lat, lon, DateTime.Now));
    return J(new { success = true, errorMessage = (string?)null, geopositioning = DateTime.Now < o.Shift.End });
});

// My apps and images
app.MapGet("/.rest/apps", (HttpContext c) =>
{
    var ancestor = P(c, "@ancestor") is { Length: > 0 } a ? a.TrimEnd('/') : "/intranetalvatec/Mis-Apps/content/0";
    var apps = data.Root["apps"]!.AsArray().Where(x => Shown(x, E(c)))
        .Select(x => (Node: x!, Path: "/intranetalvatec/Mis-Apps/content/0/" + Tools.S(x, "name"))).Where(x => x.Path.StartsWith(ancestor + "/"));
    apps = P(c, "orderBy").EndsWith("desc", StringComparison.OrdinalIgnoreCase) ? apps.OrderByDescending(x => x.Node["sort"]!.GetValue<int>()) : apps.OrderBy(x => x.Node["sort"]!.GetValue<int>());
    return J(new JsonObject
    {
        ["results"] = new JsonArray(apps.Select(x => (JsonNode)new JsonObject
        {
            ["@name"] = Tools.S(x.Node, "name"),
            ["@path"] = x.Path,
            ["@id"] = Tools.Guid(x.Path),
            ["@nodeType"] = "mgnl:app",
            ["urlAndroid"] = "https://play.google.com/store/apps/details?id=" + Tools.S(x.Node, "android"),
            ["urlIos"] = "https://apps.apple.com/app/" + Tools.S(x.Node, "ios"),
            ["title"] = Tools.S(x.Node, "title"),
            ["subtitle"] = Tools.S(x.Node, "subtitle"),
            ["image"] = Tools.Image(Data.AppImage(x.Node)),
            ["@nodes"] = new JsonArray()
        }).ToArray())
    });
});
app.MapGet("/dam/{**path}", (string path) =>
{
    path = "/" + path;
    if (!path.StartsWith("/pro-kit/APPINTRANET/MenuIcons/") && !data.Dam.Contains(path))
    {
        return Results.NotFound();
    }
    if (path.EndsWith(".pdf"))
    {
        return Results.File(Tools.Pdf("Alvatec - " + Path.GetFileNameWithoutExtension(path).Replace('-', ' '), new[] { $"Documento {path}", $"Publicado el {Tools.Today:dd/MM/yyyy}" }), "application/pdf");
    }
    return path.EndsWith(".png") || path.EndsWith(".jpg") ? Results.File(Tools.Png(path), "image/png") : Results.Text(Tools.Svg(path), "image/svg+xml");
});

// Web pages
app.MapGet("/", (HttpContext c) =>
{
    var e = E(c);
    string Row(string label, string key) => $"<tr><th>{label}</th><td>{WebUtility.HtmlEncode(e.S(key))}</td></tr>";
    var links = data.Root["menus"]!["lateral"]!.AsArray().Where(x => Tools.S(x, "href").StartsWith("/") && Shown(x, e))
        .Select(x => $"<li><a href=\"{Tools.S(x, "href").Replace("{lang}", e.S("lang"))}\">{WebUtility.HtmlEncode(Tools.S(x, "label"))}</a></li>");
    return Tools.Html($"Hola, {e.S("name")}", "<table>" + Row("Puesto", "etitle") + Row("Empresa", "company") + Row("Área", "area_desc") + Row("Delegación", "delegation")
        + Row("Código de empleado", "employecode") + Row("Correo", "account") + $"</table><ul>{string.Join("", links)}</ul>");
});
app.MapGet("/{lang}/intranetalvatec/{**rest}", (string lang, string rest, HttpContext c) =>
{
    if (data.Root["pages"]?["/intranetalvatec/" + rest] is not JsonNode page)
    {
        return Tools.Html("No encontrado", "<p>La página no existe.</p>", 404);
    }
    var e = c.Items["emp"] as Emp;
    return Tools.Html(Tools.S(page, "title"), Regex.Replace(Tools.S(page, "body"), @"\{(\w+)\}", m => WebUtility.HtmlEncode(e?.S(m.Groups[1].Value) ?? "")));
});
app.MapGet("/{lang}/commonservices/access/sso/password", (string lang, HttpContext c) =>
{
    var code = P(c, "p").ToUpperInvariant();
    if (data.Root["countries"]!.AsArray().FirstOrDefault(x => Tools.S(x, "code") == code) is not JsonNode country)
    {
        return Tools.Html("Error", "<p>El país no es válido.</p>", 404);
    }
    var fields = new[] { ("cod_empleado", "Código de empleado"), ("dni", "DNI/NIE"), ("fec_nacim", "Fecha de nacimiento (dMMaaaa)"), ("num_ss", "Número de la Seguridad Social"), ("password", "Nueva contraseña") };
    var form = $"<form method=\"post\" action=\"/commonservices/password\"><input type=\"hidden\" name=\"type\" value=\"web\"><input type=\"hidden\" name=\"pais\" value=\"{code}\">"
        + $"<input type=\"hidden\" name=\"tipo_empleado\" value=\"{WebUtility.HtmlEncode(P(c, "empleado"))}\">"
        + string.Join("", fields.Select(f => $"<p><label>{f.Item2} <input name=\"{f.Item1}\"></label></p>")) + "<button>Cambiar contraseña</button></form>";
    return Tools.Html($"Cambiar contraseña - {Tools.Lang(country["names"], lang)}", form);
});

app.Run();

class Data
{
    public JsonObject Root;
    public List<Emp> Employees;
    public List<News> News;
    public Dictionary<string, JsonNode> Centers;
    public HashSet<string> Dam;
    public Dictionary<string, (Emp Emp, DateTime Expires)> Access = new();
    public Dictionary<string, Emp> Refresh = new();
    public Dictionary<string, Emp> Tickets = new();
    public Dictionary<string, Emp> Sessions = new();

    public Data(string file)
    {
        var text = File.ReadAllText(file);
        Root = JsonNode.Parse(text)!.AsObject();
        Centers = Root["centers"]!.AsArray().ToDictionary(x => Tools.S(x, "code"), x => x!);
        Employees = Root["employees"]!.AsArray().Select(x => new Emp(x!.AsObject(), Centers)).ToList();
        News = Root["news"]!.AsArray().Select(x => new News(x!)).ToList();
        Dam = Regex.Matches(text, @"/dam(/[\w\-./]+)").Select(m => m.Groups[1].Value)
            .Concat(News.Select(n => n.Image)).Concat(Root["apps"]!.AsArray().Select(x => AppImage(x!))).ToHashSet();
    }

    public static string AppImage(JsonNode app) => $"/pro-kit/APPINTRANET/apps/{Tools.S(app, "name")}.png";

    public Emp? ByToken(string token) => Access.TryGetValue(token, out var a) && a.Expires > DateTime.UtcNow ? a.Emp : null;

    public News? FindNews(string key) => News.FirstOrDefault(n => key != "" && (n.Id == key || n.Path == key || n.Name == key));
}

class Emp
{
    public JsonObject D;
    public List<Shift> Shifts = new();
    public List<Slot> Avail;
    public List<JsonObject> Notes;
    public List<Nomina> Nominas = new();
    public List<Offer> Offers;
    public byte[]? Photo;

    public Emp(JsonObject d, Dictionary<string, JsonNode> centers)
    {
        D = d;
        var today = Tools.Today;
        var schedule = d["schedule"]!;
        for (var i = schedule["from"]!.GetValue<int>(); i <= schedule["to"]!.GetValue<int>(); i++)
        {
            var day = today.AddDays(i);
            var times = Tools.S(schedule["week"], ((int)day.DayOfWeek).ToString());
            var except = Tools.S(schedule["except"], i.ToString());
            if (times != "" || except != "")
            {
                var at = except.Split('@');
                Shifts.Add(Shift.Parse(day, times == "" ? "08:00-16:00" : times, except == "" ? "Turno" : at[0], centers[at.Length > 1 ? at[1] : Tools.S(schedule, "center")]));
            }
        }
        Avail = d["availability"]!.AsArray().Select(a =>
        {
            var day = today.AddDays(a!["day"]!.GetValue<int>());
            while (Shifts.Any(s => s.Overlaps(day + TimeSpan.Parse(Tools.S(a, "start")), day + TimeSpan.Parse(Tools.S(a, "end")))))
            {
                day = day.AddDays(1);
            }
            return new Slot(S("company_code"), day + TimeSpan.Parse(Tools.S(a, "start")), day + TimeSpan.Parse(Tools.S(a, "end")));
        }).ToList();
        Notes = d["notifications"]!.AsArray().Select(n => n!.AsObject()).ToList();
        foreach (var n in Notes)
        {
            n["date"] = today.AddDays(n["day"]!.GetValue<int>()).AddHours(9);
        }
        Offers = d["offers"]!.AsArray().Select(o =>
        {
            var day = today.AddDays(o!["day"]!.GetValue<int>());
            while (Shifts.Any(s => s.Start.Date == day))
            {
                day = day.AddDays(1);
            }
            return new Offer(o, Shift.Parse(day, Tools.S(o, "time"), "Bajo demanda", centers[Tools.S(o, "center")]));
        }).ToList();
        var pay = d["payslips"]!;
        var plus = pay["plus"]!.AsArray().Select(x => x!.GetValue<decimal>()).ToArray();
        var rate = pay["retencion"]!.GetValue<decimal>();
        var extra = pay["extra"]!.GetValue<decimal>();
        var order = 0;
        for (var m = pay["months"]!.GetValue<int>(); m >= 1; m--)
        {
            var month = new DateTime(today.Year, today.Month, 1).AddMonths(-m);
            var devengo = pay["devengo"]!.GetValue<decimal>() + plus[m % plus.Length];
            Nominas.Add(new Nomina(Tools.MonthEnd(month, 0), "01", devengo, Math.Round(devengo * rate, 2), "1", (++order).ToString()));
            if (extra > 0 && month.Month is 6 or 12)
            {
                Nominas.Add(new Nomina(month.AddDays(19), "02", extra, Math.Round(extra * rate, 2), "2", (++order).ToString()));
            }
        }
        Photo = d["photo"] is JsonValue photo ? Convert.FromBase64String(photo.GetValue<string>()) : null;
    }

    public string Account => S("account");

    public string S(string key) => Tools.S(D, key);

    public bool Bool(string key) => Tools.Flag(D, key);

    public JsonObject Profile()
    {
        var o = new JsonObject();
        foreach (var key in new[] { "area", "country", "employerank", "business", "company_code", "company", "etitle_code", "area_code", "business_code", "name", "usuario", "area_desc", "lang", "delegation", "etitle", "employecode" })
        {
            o[key] = S(key);
        }
        o["avisoLegal"] = Bool("avisoLegal");
        o["activeAvailability"] = Bool("activeAvailability");
        o["fechaInicioCuadrante"] = new DateTime(Tools.Today.Year, Tools.Today.Month, 1).AddMonths(-1);
        o["fechaFinCuadrante"] = Tools.MonthEnd(Tools.Today, 1);
        o["ajax"] = "";
        o["foto"] = Photo != null ? "v1.0/me/photo/$value" : "";
        o["avisos"] = new JsonArray();
        return o;
    }
}

class Shift
{
    public DateTime Start, End;
    public DateTime? Start2, End2;
    public string Type = "";
    public JsonNode Center = null!;

    public static Shift Parse(DateTime day, string times, string type, JsonNode center)
    {
        var parts = times.Split(',').Select(t => t.Split('-').Select(h => day + TimeSpan.Parse(h)).ToArray()).ToArray();
        return new Shift { Start = parts[0][0], End = parts[0][1], Start2 = parts.Length > 1 ? parts[1][0] : null, End2 = parts.Length > 1 ? parts[1][1] : null, Type = type, Center = center };
    }

    public bool Overlaps(DateTime from, DateTime to) => from < End && Start < to || Start2 != null && from < End2 && Start2 < to;

    public JsonObject Json() => new()
    {
        ["startDateTime"] = Tools.F(Start),
        ["endDateTime"] = Tools.F(End),
        ["secondStartDateTime"] = Start2 is DateTime s2 ? Tools.F(s2) : null,
        ["secondEndDateTime"] = End2 is DateTime e2 ? Tools.F(e2) : null,
        ["shiftType"] = Type,
        ["companyCode"] = Tools.S(Center, "companyCode"),
        ["company"] = Tools.S(Center, "company"),
        ["clientName"] = Tools.S(Center, "client"),
        ["clientCode"] = Tools.S(Center, "clientCode"),
        ["centerName"] = Tools.S(Center, "name"),
        ["centerCode"] = Tools.S(Center, "code"),
        ["addressCenter"] = Tools.S(Center, "address"),
        ["latitudeCenter"] = Center["lat"]!.GetValue<double>(),
        ["longitudeCenter"] = Center["lon"]!.GetValue<double>(),
        ["pointServiceName"] = Tools.S(Center, "point"),
        ["contactList"] = Center["contacts"]!.DeepClone(),
        ["positionType"] = Tools.S(Center, "position"),
        ["serviceType"] = Tools.S(Center, "service"),
        ["incurredType"] = Tools.S(Center, "incurred")
    };
}

class Offer(JsonNode d, Shift shift)
{
    public Shift Shift = shift;
    public List<(double Lat, double Lon, DateTime At)> Positions = new();
    public string Id => Tools.S(d, "id");
    public string Event => Tools.S(d, "event");

    public string State
    {
        get => Tools.S(d, "state") is var s && s == "STATE00002" && Shift.Start < DateTime.Now ? "STATE00009" : Tools.S(d, "state");
        set => d["state"] = value;
    }

    public JsonObject Json()
    {
        var o = Shift.Json();
        foreach (var key in new[] { "supervisor", "supervisorPhone", "CGOPhone", "observation" })
        {
            o[key] = Tools.S(d, key);
        }
        o["state"] = State;
        return o;
    }
}

class News
{
    public string Name, Id, Path, Country, Title, Text, Rol, Image;
    public string[] Paises, Areas, Tags;
    public string Outstanding;
    public DateTime Date;
    public HashSet<string> Likes;
    public List<Comment> Comments;

    public News(JsonNode n)
    {
        Name = Tools.S(n, "name");
        Country = Tools.S(n, "country");
        Id = Tools.Guid("news/" + Name);
        Path = $"/{Country}/{Name}";
        Title = Tools.S(n, "title");
        Text = Tools.S(n, "text");
        Rol = Tools.S(n, "rol") is { Length: > 0 } rol ? rol : "both";
        Image = $"/noticias/{Name}.png";
        Paises = Tools.List(n["paises"]) ?? new[] { Country };
        Areas = Tools.List(n["areas"]) ?? new[] { "ALL" };
        Tags = Tools.List(n["tags"]) ?? Array.Empty<string>();
        Outstanding = Tools.S(n, "outstanding");
        Date = Tools.Today.AddDays(n["day"]!.GetValue<int>()).AddHours(9);
        Likes = new HashSet<string>(Tools.List(n["likes"]) ?? Array.Empty<string>(), StringComparer.OrdinalIgnoreCase);
        Comments = (n["comments"] as JsonArray ?? new JsonArray()).Select((x, i) =>
            new Comment("c" + (i + 1), Tools.S(x, "author"), Tools.S(x, "text"), Tools.Today.AddDays(x!["day"]!.GetValue<int>()).AddHours(10 + i))).ToList();
    }

    public JsonObject Json() => new()
    {
        ["@name"] = Name,
        ["@path"] = Path,
        ["@id"] = Id,
        ["@nodeType"] = "mgnl:news",
        ["jcrCountry"] = Country,
        ["filtroPais"] = Tools.Arr(Paises),
        ["filtroArea"] = Tools.Arr(Areas),
        ["tags"] = Tools.Arr(Tags),
        ["imageHome"] = Tools.Image(Image),
        ["image"] = Tools.Image(Image),
        ["jcrOutstanding"] = Outstanding,
        ["jcrDescription"] = Text,
        ["jcrTitle"] = Title,
        ["rol"] = Rol,
        ["jcrDate"] = Date,
        ["@nodes"] = new JsonArray()
    };
}

record Comment(string Id, string Author, string Text, DateTimeOffset Date);

record Slot(string Company, DateTime Start, DateTime End);

record Nomina(DateTime Date, string Tipo, decimal Devengo, decimal Retenido, string OrPaga, string OrPagaEmpl);

static class Tools
{
    public static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly NumberFormatInfo Es = new() { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };
    static readonly string[] DateFormats = { "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd'T'HH:mm:ss", "dd/MM/yyyy", "dd/MM/yyyy HH:mm:ss", "yyyyMMdd" };

    public static string S(JsonNode? node, string key) => node is JsonObject o && o[key] is JsonValue v ? Str(v) : "";

    public static string Str(JsonValue v) => v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();

    public static bool Flag(JsonNode? node, string key) => node is JsonObject o && o[key] is JsonValue v && v.GetValueKind() == JsonValueKind.True;

    public static string[]? List(JsonNode? node) => (node as JsonArray)?.Select(x => x!.GetValue<string>()).ToArray();

    public static JsonArray Arr(IEnumerable<string> items) => new(items.Select(x => (JsonNode?)x).ToArray());

    public static string Guid(string seed) => new System.Guid(MD5.HashData(Encoding.UTF8.GetBytes(seed))).ToString();

    public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

    public static DateTime Today => DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);

    public static string F(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    public static DateTime MonthEnd(DateTime d, int monthsAhead) => new DateTime(d.Year, d.Month, 1).AddMonths(monthsAhead + 1).AddDays(-1);

    public static string Money(decimal m) => m.ToString("#,##0.00", Es);

    public static string TipoNomina(string tipo) => tipo switch { "01" => "normal", "02" => "extra", _ => "otra" };

    public static bool IsTrue(string s) => s.ToLowerInvariant() is "true" or "1" or "s" or "si" or "sí" or "yes";

    public static bool IsPublic(string path) => path.EndsWith("/oauth2/v2.0/token") || path.StartsWith("/dam/GLOBAL/public/") || path.Contains("/intranetalvatec/public/")
        || path.TrimEnd('/') is "/.rest/info/v1/paises" or "/commonservices/password" || path.Contains("/commonservices/access/sso/");

    public static string Lang(JsonNode? texts, string lang)
    {
        lang = lang.Replace('-', '_');
        return S(texts, lang) is { Length: > 0 } a ? a : lang.Length > 2 && S(texts, lang[..2]) is { Length: > 0 } b ? b : S(texts, "es");
    }

    public static bool Like(string value, string pattern) =>
        Regex.IsMatch(value, "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

    public static bool TryDate(string s, out DateTime d) =>
        DateTime.TryParseExact(s.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);

    public static bool TryTime(DateTime day, string s, out DateTime d)
    {
        if (TimeSpan.TryParse(s, CultureInfo.InvariantCulture, out var t) && t < TimeSpan.FromDays(1))
        {
            d = day + t;
            return true;
        }
        return TryDate(s, out d);
    }

    public static JsonObject Note(JsonObject n) => new()
    {
        ["date"] = n["date"]!.DeepClone(),
        ["selectedButton"] = n["selectedButton"]?.DeepClone(),
        ["id"] = S(n, "id"),
        ["text"] = S(n, "text"),
        ["html"] = n["html"]?.DeepClone(),
        ["urlImg"] = n["urlImg"]?.DeepClone(),
        ["url"] = n["url"]?.DeepClone(),
        ["buttons"] = n["buttons"]?.DeepClone(),
        ["idOffer"] = n["idOffer"]?.DeepClone(),
        ["event"] = n["event"]?.DeepClone()
    };

    public static JsonObject Image(string path) => new()
    {
        ["@name"] = System.IO.Path.GetFileName(path),
        ["@path"] = path,
        ["@id"] = Guid(path),
        ["@link"] = "/dam" + path,
        ["metadata"] = new JsonObject
        {
            ["fileName"] = System.IO.Path.GetFileName(path),
            ["mimeType"] = "image/png",
            ["fileSize"] = Png(path).Length.ToString(),
            ["height"] = "48",
            ["width"] = "64",
            ["format"] = "png",
            ["creator"] = new JsonArray("Alvatec")
        }
    };

    public static IResult Html(string title, string body, int status = 200) => Results.Text(
        $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width, initial-scale=1\"><title>{WebUtility.HtmlEncode(title)}</title></head>"
        + $"<body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}</body></html>", "text/html", Encoding.UTF8, status);

    public static string Svg(string seed)
    {
        var h = MD5.HashData(Encoding.UTF8.GetBytes(seed));
        return $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"48\" height=\"48\" viewBox=\"0 0 48 48\"><rect x=\"4\" y=\"4\" width=\"40\" height=\"40\" rx=\"10\" fill=\"#{h[0] & 0x7f:x2}{h[1] & 0x7f:x2}{h[2] & 0x7f:x2}\"/>"
            + "<circle cx=\"24\" cy=\"24\" r=\"9\" fill=\"#ffffff\"/></svg>";
    }

    public static byte[] Png(string seed)
    {
        var h = MD5.HashData(Encoding.UTF8.GetBytes(seed));
        const int width = 64, height = 48, stride = width * 3 + 1;
        var raw = new byte[height * stride];
        for (var y = 0; y < height; y++)
        {
            for (var x = 0; x < width; x++)
            {
                var light = (x + y) / 8 % 2 == 0;
                for (var k = 0; k < 3; k++)
                {
                    raw[y * stride + 1 + x * 3 + k] = (byte)(light ? h[k] | 0x80 : h[k] & 0x7f);
                }
            }
        }
        var deflated = new MemoryStream();
        using (var z = new ZLibStream(deflated, CompressionLevel.Optimal, true))
        {
            z.Write(raw);
        }
        var header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8;
        header[9] = 2;
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", deflated.ToArray());
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    static void Chunk(Stream s, string type, byte[] body)
    {
        var b = new byte[body.Length + 12];
        BinaryPrimitives.WriteInt32BigEndian(b, body.Length);
        Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
        body.CopyTo(b, 8);
        uint crc = 0xFFFFFFFF;
        foreach (var x in b.AsSpan(4, body.Length + 4))
        {
            crc ^= x;
            for (var k = 0; k < 8; k++)
            {
                crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
        }
        BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(body.Length + 8), ~crc);
        s.Write(b);
    }

    public static byte[] Pdf(string title, IEnumerable<string> lines)
    {
        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        var text = $"BT /F1 16 Tf 50 780 Td ({Esc(title)}) Tj /F1 11 Tf 0 -12 Td" + string.Concat(lines.Select(l => $" 0 -18 Td ({Esc(l)}) Tj")) + " ET";
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            $"<< /Length {Encoding.Latin1.GetByteCount(text)} >>\nstream\n{text}\nendstream"
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets)
        {
            pdf.Append($"{offset:D10} 00000 n \n");
        }
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }
}

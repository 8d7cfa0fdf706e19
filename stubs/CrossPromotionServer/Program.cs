// Stand-in for the cross-promotion service, which is an ad service and is not rebuilt. Listens on 127.0.0.1 at
// the port it is given. A request action with a key gets a fill for a placeholder app, whose icon is a blank PNG
// served here; a request with an empty key gets an error; a click gets "ok". Each action received is printed.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using StbImageWriteSharp;

public static class Program
{
    public static int Main(string[] args)
    {
        string address = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "5080") + "/";
        byte[] icon = BlankPng(64, 64);
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        Console.WriteLine("Cross-promotion stand-in listening on " + address);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                if (context.Request.HttpMethod == "GET")
                {
                    Reply(context, icon, "image/png");
                    continue;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                JsonElement action = JsonDocument.Parse(body).RootElement;
                string type = Text(action, "type");
                JsonElement meta = action.GetProperty("meta");
                string reqId = type == "click" ? Text(action.GetProperty("data"), "req_id") : Guid.NewGuid().ToString("N");
                Console.WriteLine("{0} bundle_id={1} session_id={2} req_id={3}", type, Text(meta, "bundle_id"), meta.GetProperty("session_id"), reqId);
                object answer;
                if (type == "click") answer = new { status = "ok", req_id = reqId };
                else if (string.IsNullOrEmpty(context.Request.Headers["X-Api-Key"])) answer = new { status = "error", req_id = reqId, code = "401", message = "missing API key" };
                else answer = new
                {
                    status = "fill",
                    req_id = reqId,
                    project = new { store_url = "https://play.google.com/store/apps/details?id=com.example.placeholder", bundle_id = "com.example.placeholder" },
                    campaign = new { id = "campaign-1", version = "1", image_url = address + "icon.png" },
                    strategy = new { id = "strategy-1", version = "1" }
                };
                Reply(context, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer)), "application/json");
            }
            catch (Exception e)
            {
                Console.WriteLine("bad action: " + e.Message);
                context.Response.StatusCode = 400;
                context.Response.Close();
            }
        }
    }

    static string Text(JsonElement e, string name)
    {
        JsonElement value;
        return e.TryGetProperty(name, out value) ? value.GetString() : null;
    }

    static void Reply(HttpListenerContext context, byte[] data, string contentType)
    {
        context.Response.ContentType = contentType;
        context.Response.OutputStream.Write(data, 0, data.Length);
        context.Response.Close();
    }

    static byte[] BlankPng(int width, int height)
    {
        byte[] pixels = new byte[width * height * 4];
        for (int i = 0; i < pixels.Length; i++) pixels[i] = 255;
        MemoryStream png = new MemoryStream();
        new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlueAlpha, png);
        return png.ToArray();
    }
}

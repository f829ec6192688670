// Stand-in for the fleet web service's document generator: writes a small valid one-page PDF (Helvetica text
// lines) for documents, reports and forms the service makes from its data.
using System.Text;

namespace FleetServer;

public static class Pdf
{
    public static byte[] FromLines(string title, IEnumerable<string> lines)
    {
        var text = new StringBuilder();
        text.Append("BT /F1 16 Tf 50 790 Td (").Append(Escape(title)).Append(") Tj ET\n");
        int y = 760;
        foreach (var line in lines)
        {
            if (y < 40) break;
            text.Append("BT /F1 11 Tf 50 ").Append(y).Append(" Td (").Append(Escape(line)).Append(") Tj ET\n");
            y -= 16;
        }
        var stream = Encoding.Latin1.GetBytes(text.ToString());

        var objects = new List<string>
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            null // content stream
        };

        using var ms = new MemoryStream();
        void W(string s) { var b = Encoding.Latin1.GetBytes(s); ms.Write(b, 0, b.Length); }
        W("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
        var offsets = new List<long>();
        for (int i = 0; i < objects.Count; i++)
        {
            offsets.Add(ms.Position);
            W($"{i + 1} 0 obj\n");
            if (objects[i] != null) W(objects[i] + "\n");
            else
            {
                W($"<< /Length {stream.Length} >>\nstream\n");
                ms.Write(stream, 0, stream.Length);
                W("\nendstream\n");
            }
            W("endobj\n");
        }
        long xref = ms.Position;
        W($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) W($"{o:D10} 00000 n \n");
        W($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return ms.ToArray();
    }

    static string Escape(string s)
    {
        var sb = new StringBuilder();
        foreach (var ch in s ?? "")
        {
            char c = ch > 255 ? '?' : ch;
            if (c == '(' || c == ')' || c == '\\') sb.Append('\\');
            if (c == '\r' || c == '\n' || c == '\t') c = ' ';
            sb.Append(c);
        }
        return sb.ToString();
    }
}

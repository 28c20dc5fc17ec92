// Replacement of the game's web backend (in-memory, plain): wallet sign-in (SIWE challenge, signature check, token).
using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using System.Text.Json.Nodes;

namespace Backend
{
    public static partial class BackendServer
    {
        static void MapAuth(WebApplication a)
        {
            a.MapPost("/auth/challenge", async (HttpContext c) =>
            {
                var body = await Body(c);
                var address = Str(body, "address");
                if (string.IsNullOrEmpty(address)) return Fail(400, "address is required");
                var now = DateTime.UtcNow;
                var nonce = NewHex(16);
                lock (State) State.Nonces[address] = nonce;
                var issuedAt = now.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
                return Ok(new
                {
                    domain = c.Request.Host.ToString(), address, statement = "Sign in to the game", uri = Base(c), version = "1",
                    chainId = Str(body, "chainId") ?? "1", nonce, issuedAt,
                    expirationTime = now.AddMinutes(10).ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture),
                    invalidBefore = issuedAt, resources = new string[0]
                }, "Challenge created");
            });
            a.MapPost("/auth/verify", async (HttpContext c) =>
            {
                var body = await Body(c);
                var p = Field(body, "payload") as JsonObject;
                var signature = Str(body, "signature");
                if (p == null || string.IsNullOrEmpty(signature)) return Fail(401, "Invalid signature");
                var payload = new Thirdweb.LoginPayloadData
                {
                    Domain = Str(p, "Domain"), Address = Str(p, "Address"), Statement = Str(p, "Statement"), Uri = Str(p, "Uri"),
                    Version = Str(p, "Version"), ChainId = Str(p, "ChainId", "chain_id"), Nonce = Str(p, "Nonce"),
                    IssuedAt = Str(p, "IssuedAt", "issued_at"), ExpirationTime = Str(p, "ExpirationTime", "expiration_time"),
                    InvalidBefore = Str(p, "InvalidBefore", "invalid_before"),
                    Resources = (Field(p, "Resources") as JsonArray)?.Select(r => r?.ToString()).ToList()
                };
                string signer;
                try { signer = new Nethereum.Signer.EthereumMessageSigner().EncodeUTF8AndEcRecover(Thirdweb.Utils.GenerateSIWE(payload), signature); }
                catch (Exception) { return Fail(401, "Invalid signature"); }
                if (!string.Equals(signer, payload.Address, StringComparison.OrdinalIgnoreCase)) return Fail(401, "Invalid signature");
                if (DateTime.TryParse(payload.ExpirationTime, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var exp) && exp < DateTime.UtcNow)
                    return Fail(401, "Challenge expired");
                lock (State)
                {
                    if (payload.Nonce == null || !State.Nonces.TryGetValue(payload.Address, out var nonce) || nonce != payload.Nonce)
                        return Fail(401, "Invalid nonce");
                    State.Nonces.Remove(payload.Address);
                    var u = State.UserByWallet(payload.Address) ?? State.AddUser(payload.Address);
                    var token = IssueToken(c, u);
                    return Ok(new { token, user = new { id = u.Id, walletAddress = u.WalletAddress, userName = u.UserName, profilePicture = Abs(c, u.ProfilePicture) } },
                        "Login successful", token);
                }
            });
        }
    }
}

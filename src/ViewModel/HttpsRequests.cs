/*
 * Sends one request object to the server and parses the reply body as the response type, by a GET
 * of a full URL, a JSON POST to the server path, or a multipart POST carrying a photo. Every
 * failure collapses into the response type's default, so callers test for null.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BrimeVel.Model;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;

namespace BrimeVel.ViewModel
{
    public class HttpsRequests<TRequest, TResponse> where TRequest : IRequest
    {
        /// <summary>
        /// Each combination of type arguments gets its own static client, reused by all its calls.
        /// </summary>
        static readonly HttpClient Cliente = new HttpClient();

        /// <summary>
        /// With _urlCompleta the Action is a whole URL fetched with GET; otherwise the request goes
        /// as JSON to the server's Action, or as multipart (json + foto) when a photo is given.
        /// Any failure gives null.
        /// </summary>
        public static async Task<TResponse> GetAsync(TRequest _request, MediaFile _foto, bool _urlCompleta)
        {
            try
            {
                HttpResponseMessage _resposta;
                if (_urlCompleta)
                {
                    _resposta = await Cliente.GetAsync(_request.Action);
                }
                else
                {
                    string _json = JsonConvert.SerializeObject(_request);
                    HttpContent _conteudo = new StringContent(_json, Encoding.UTF8, "application/json");
                    if (_foto != null)
                    {
                        var _multipart = new MultipartFormDataContent();
                        // With a photo, the same JSON travels as the form field json beside the
                        // file field foto, replacing the plain body.
                        _multipart.Add(new StringContent(_json, Encoding.UTF8), "json");
                        _multipart.Add(new StreamContent(_foto.GetStream()), "foto", Path.GetFileName(_foto.Path));
                        _conteudo = _multipart;
                    }
                    _resposta = await Cliente.PostAsync(App.Servidor + _request.Action, _conteudo);
                }
                if (!_resposta.IsSuccessStatusCode)
                    return default(TResponse);
                return JsonConvert.DeserializeObject<TResponse>(await _resposta.Content.ReadAsStringAsync());
            }
            catch (Exception)
            {
                // Network errors, unreadable photo files and bad JSON all end here.
                return default(TResponse);
            }
        }
    }
}

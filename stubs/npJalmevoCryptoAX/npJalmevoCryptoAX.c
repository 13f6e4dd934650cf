/*
 * Stand-in for the native crypto library npJalmevoCryptoAX.dll that 061_CryptoOperationsCryptoAxPlugin calls
 * through P/Invoke: universal_method takes a JSON request and hands back a JSON reply that free_buffer releases.
 * It answers the three methods that 061 sends, doing the work with xmlsec1, libxml2 and OpenSSL, and RSA with
 * SHA-256 in place of the original's algorithms:
 *   SignSoap            - signs the elements that the signers' ids name with XML-DSig, one WS-Security header block
 *                         per signer's actor carrying the signer's certificate; the key and the certificate are
 *                         taken by thumbprint from the .NET X509Store of the current user that storeName names
 *                         (~/.dotnet/corefx/cryptography/x509stores/<store>, .pfx files);
 *   VerifySignatureSOAP - checks every XML-DSig signature of a SOAP document with the certificate it points at;
 *   MrCheckSign         - checks a detached CMS (PKCS#7) signature over the given content.
 * checkChainFlag and checkCRLFlag have the certificate verified against the system's trusted roots and the user's
 * Root store, the second with revocation lists required.
 */
#include <ctype.h>
#include <dirent.h>
#include <pthread.h>
#include <pwd.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <unistd.h>

#include <json-c/json.h>
#include <libxml/parser.h>
#include <libxml/tree.h>
#include <libxml/valid.h>
#include <openssl/cms.h>
#include <openssl/pkcs12.h>
#include <openssl/rand.h>
#include <openssl/x509.h>
#include <openssl/x509_vfy.h>
#include <xmlsec/base64.h>
#include <xmlsec/crypto.h>
#include <xmlsec/errors.h>
#include <xmlsec/openssl/evp.h>
#include <xmlsec/templates.h>
#include <xmlsec/xmldsig.h>
#include <xmlsec/xmlsec.h>
#include <xmlsec/xmltree.h>

#define EXPORT __attribute__((visibility("default")))

#define WSSE_NS BAD_CAST "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"
#define WSU_NS BAD_CAST "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd"
#define X509V3 BAD_CAST "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3"
#define BASE64BIN BAD_CAST "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary"

enum { ERR_INIT = 1, ERR_REQUEST = 2, ERR_METHOD = 3, ERR_DATA = 4, ERR_CERT = 5, ERR_SIGN = 6 };

typedef struct
{
    int check_chain;
    int check_crl;
    const char *store;
} options;

static pthread_once_t init_once = PTHREAD_ONCE_INIT;
static int init_ok;

static void init_libs(void)
{
    xmlInitParser();
    init_ok = xmlSecInit() >= 0 && xmlSecCheckVersion() == 1 && xmlSecCryptoAppInit(NULL) >= 0 &&
              xmlSecCryptoInit() >= 0;
    xmlSecErrorsDefaultCallbackEnableOutput(0);
}

static json_object *fail(int number, const char *fmt, ...)
{
    char msg[512];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(msg, sizeof msg, fmt, ap);
    va_end(ap);
    json_object *res = json_object_new_object();
    json_object_object_add(res, "error", json_object_new_string(msg));
    json_object_object_add(res, "number", json_object_new_int(number));
    return res;
}

/* Member of an object by name, case ignored: 061's DTOs name fields in lower case, 072's signers in Pascal case. */
static json_object *member(json_object *obj, const char *name)
{
    if (!obj || !json_object_is_type(obj, json_type_object))
        return NULL;
    json_object_object_foreach(obj, key, val)
    {
        if (strcasecmp(key, name) == 0)
            return val;
    }
    return NULL;
}

static const char *member_str(json_object *obj, const char *name)
{
    json_object *v = member(obj, name);
    return v && json_object_is_type(v, json_type_string) ? json_object_get_string(v) : NULL;
}

static unsigned char *b64_decode(const char *text, size_t *len)
{
    if (!text)
        return NULL;
    xmlSecSize written = 0, size = (xmlSecSize)(strlen(text) / 4 * 3 + 4);
    unsigned char *out = malloc(size);
    if (xmlSecBase64Decode_ex(BAD_CAST text, out, size, &written) < 0)
    {
        free(out);
        return NULL;
    }
    *len = written;
    return out;
}

static void cert_thumb(X509 *cert, char out[41])
{
    unsigned char md[EVP_MAX_MD_SIZE];
    unsigned int n = 0;
    X509_digest(cert, EVP_sha1(), md, &n);
    for (unsigned int i = 0; i < n && i < 20; i++)
        sprintf(out + 2 * i, "%02X", md[i]);
    out[2 * (n < 20 ? n : 20)] = 0;
}

static xmlChar *cert_b64(X509 *cert)
{
    unsigned char *der = NULL;
    int len = i2d_X509(cert, &der);
    xmlChar *b64 = len > 0 ? xmlSecBase64Encode(der, (xmlSecSize)len, 0) : NULL;
    OPENSSL_free(der);
    return b64;
}

/* Folder of the .NET X509Store of the current user with the given name, as .NET keeps it on Linux. */
static void store_dir(const char *store, char *path, size_t size)
{
    const char *home = getenv("HOME");
    if (!home || !*home)
    {
        struct passwd *pw = getpwuid(getuid());
        home = pw ? pw->pw_dir : "";
    }
    int n = snprintf(path, size, "%s/.dotnet/corefx/cryptography/x509stores/", home);
    for (const char *s = store; *s && (size_t)n < size - 1; s++)
        path[n++] = (char)tolower((unsigned char)*s);
    path[n] = 0;
}

/*
 * Calls found for each certificate (with its key where the file holds one) in the store's .pfx files;
 * stops when found returns non-zero.
 */
static void for_each_stored(const char *store, int (*found)(X509 *, EVP_PKEY *, void *), void *arg)
{
    char dir[1024], file[2048];
    store_dir(store, dir, sizeof dir);
    DIR *d = opendir(dir);
    if (!d)
        return;
    struct dirent *e;
    int stop = 0;
    while (!stop && (e = readdir(d)) != NULL)
    {
        size_t n = strlen(e->d_name);
        if (n < 4 || strcasecmp(e->d_name + n - 4, ".pfx") != 0)
            continue;
        snprintf(file, sizeof file, "%s/%s", dir, e->d_name);
        FILE *f = fopen(file, "rb");
        if (!f)
            continue;
        PKCS12 *p12 = d2i_PKCS12_fp(f, NULL);
        fclose(f);
        EVP_PKEY *key = NULL;
        X509 *cert = NULL;
        if (p12 && PKCS12_parse(p12, "", &key, &cert, NULL) && cert)
            stop = found(cert, key, arg);
        X509_free(cert);
        EVP_PKEY_free(key);
        PKCS12_free(p12);
    }
    closedir(d);
}

typedef struct
{
    const char *thumb;
    X509 *cert;
    EVP_PKEY *key;
} signer_lookup;

static int match_signer(X509 *cert, EVP_PKEY *key, void *arg)
{
    signer_lookup *l = arg;
    char thumb[41];
    cert_thumb(cert, thumb);
    if (!key || strcasecmp(thumb, l->thumb) != 0)
        return 0;
    X509_up_ref(cert);
    EVP_PKEY_up_ref(key);
    l->cert = cert;
    l->key = key;
    return 1;
}

static int add_root(X509 *cert, EVP_PKEY *key, void *arg)
{
    (void)key;
    X509_STORE_add_cert(arg, cert);
    return 0;
}

/* Certificate validity: its dates, and with the flags its chain up to a trusted root and its revocation. */
static int cert_valid(X509 *cert, STACK_OF(X509) *untrusted, const options *o, const char **err)
{
    if (X509_cmp_current_time(X509_get0_notBefore(cert)) >= 0 || X509_cmp_current_time(X509_get0_notAfter(cert)) <= 0)
    {
        *err = "certificate is not within its validity period";
        return 0;
    }
    if (!o->check_chain && !o->check_crl)
        return 1;
    X509_STORE *trusted = X509_STORE_new();
    X509_STORE_set_default_paths(trusted);
    for_each_stored("Root", add_root, trusted);
    if (o->check_crl)
        X509_STORE_set_flags(trusted, X509_V_FLAG_CRL_CHECK | X509_V_FLAG_CRL_CHECK_ALL);
    X509_STORE_CTX *ctx = X509_STORE_CTX_new();
    int ok = X509_STORE_CTX_init(ctx, trusted, cert, untrusted) == 1 && X509_verify_cert(ctx) == 1;
    if (!ok)
        *err = X509_verify_cert_error_string(X509_STORE_CTX_get_error(ctx));
    X509_STORE_CTX_free(ctx);
    X509_STORE_free(trusted);
    return ok;
}

static json_object *sgn_info(X509 *cert, int sgn_valid, int cert_ok, const char *err, const char *date)
{
    char cn[256] = "", thumb[41] = "";
    xmlChar *body = NULL;
    if (cert)
    {
        X509_NAME_get_text_by_NID(X509_get_subject_name(cert), NID_commonName, cn, sizeof cn);
        cert_thumb(cert, thumb);
        body = cert_b64(cert);
    }
    json_object *info = json_object_new_object();
    json_object_object_add(info, "certValid", json_object_new_boolean(cert_ok));
    json_object_object_add(info, "sgnValid", json_object_new_boolean(sgn_valid));
    json_object_object_add(info, "sgnCN", json_object_new_string(cn));
    json_object_object_add(info, "sgnDT", json_object_new_string(date ? date : ""));
    json_object_object_add(info, "sgnCertThumb", json_object_new_string(thumb));
    json_object_object_add(info, "errMsg", json_object_new_string(err ? err : ""));
    json_object_object_add(info, "publicKeyBodyInBase64", json_object_new_string(body ? (char *)body : ""));
    json_object_object_add(info, "signOK", json_object_new_boolean(sgn_valid && cert_ok));
    xmlFree(body);
    return info;
}

static json_object *check_result(json_object *infos)
{
    size_t n = json_object_array_length(infos);
    int all_ok = n > 0;
    for (size_t i = 0; i < n; i++)
        all_ok = all_ok && json_object_get_boolean(member(json_object_array_get_idx(infos, i), "signOK"));
    json_object *res = json_object_new_object();
    json_object_object_add(res, "sgnsCount", json_object_new_int64((int64_t)n));
    json_object_object_add(res, "isSignOK", json_object_new_boolean(all_ok));
    json_object_object_add(res, "sgnsInfo", infos);
    return res;
}

static xmlDocPtr read_soap(const char *content_b64)
{
    size_t len = 0;
    unsigned char *xml = b64_decode(content_b64, &len);
    xmlDocPtr doc = xml ? xmlReadMemory((const char *)xml, (int)len, NULL, NULL, XML_PARSE_NONET) : NULL;
    free(xml);
    xmlNodePtr root = doc ? xmlDocGetRootElement(doc) : NULL;
    if (!root || !xmlStrEqual(root->name, BAD_CAST "Envelope"))
    {
        xmlFreeDoc(doc);
        return NULL;
    }
    static const xmlChar *ids[] = {BAD_CAST "Id", NULL};
    xmlSecAddIDs(doc, root, ids);
    return doc;
}

static xmlNodePtr element_by_id(xmlDocPtr doc, const xmlChar *id)
{
    xmlAttrPtr attr = id ? xmlGetID(doc, id) : NULL;
    return attr ? attr->parent : NULL;
}

static xmlNodePtr soap_header(xmlNodePtr envelope)
{
    for (xmlNodePtr c = envelope->children; c; c = c->next)
        if (c->type == XML_ELEMENT_NODE && xmlStrEqual(c->name, BAD_CAST "Header"))
            return c;
    xmlNodePtr header = xmlNewDocNode(envelope->doc, envelope->ns, BAD_CAST "Header", NULL);
    return envelope->children ? xmlAddPrevSibling(envelope->children, header) : xmlAddChild(envelope, header);
}

static int dsig_run(xmlNodePtr signature, EVP_PKEY *pkey, int sign)
{
    xmlSecKeyPtr key = xmlSecKeyCreate();
    xmlSecKeyDataPtr data = xmlSecOpenSSLEvpKeyAdopt(pkey);
    if (!data || xmlSecKeySetValue(key, data) < 0)
    {
        xmlSecKeyDestroy(key);
        return 0;
    }
    xmlSecDSigCtxPtr ctx = xmlSecDSigCtxCreate(NULL);
    ctx->signKey = key;
    int ok = sign ? xmlSecDSigCtxSign(ctx, signature) >= 0
                  : xmlSecDSigCtxVerify(ctx, signature) >= 0 && ctx->status == xmlSecDSigStatusSucceeded;
    xmlSecDSigCtxDestroy(ctx);
    return ok;
}

/* Adds one WS-Security block for the signer's actor to the header and signs the element with the signer's id. */
static int sign_for(xmlDocPtr doc, json_object *signer, const options *o, char *err, size_t err_size)
{
    const char *thumb = member_str(signer, "thumb"), *actor = member_str(signer, "actor"), *id = member_str(signer, "id");
    xmlNodePtr root = xmlDocGetRootElement(doc);
    if (!thumb || !id || !element_by_id(doc, BAD_CAST id))
    {
        snprintf(err, err_size, "no element with Id [%s] to sign", id ? id : "");
        return ERR_DATA;
    }
    signer_lookup found = {thumb, NULL, NULL};
    for_each_stored(o->store, match_signer, &found);
    if (!found.cert)
    {
        snprintf(err, err_size, "no certificate with a private key and thumbprint [%s] in store [%s]", thumb, o->store);
        return ERR_CERT;
    }

    unsigned char rnd[8];
    char token_id[32], uri[64];
    RAND_bytes(rnd, sizeof rnd);
    snprintf(token_id, sizeof token_id, "X509-%02x%02x%02x%02x%02x%02x%02x%02x", rnd[0], rnd[1], rnd[2], rnd[3],
             rnd[4], rnd[5], rnd[6], rnd[7]);

    xmlNodePtr security = xmlNewChild(soap_header(root), NULL, BAD_CAST "Security", NULL);
    xmlNsPtr wsse = xmlNewNs(security, WSSE_NS, BAD_CAST "wsse");
    xmlSetNs(security, wsse);
    if (actor)
        xmlSetNsProp(security, root->ns, BAD_CAST "actor", BAD_CAST actor);
    xmlChar *body = cert_b64(found.cert);
    xmlNodePtr token = xmlNewChild(security, wsse, BAD_CAST "BinarySecurityToken", body);
    xmlFree(body);
    xmlSetProp(token, BAD_CAST "EncodingType", BASE64BIN);
    xmlSetProp(token, BAD_CAST "ValueType", X509V3);
    xmlSetNsProp(token, xmlNewNs(token, WSU_NS, BAD_CAST "wsu"), BAD_CAST "Id", BAD_CAST token_id);

    xmlNodePtr signature = xmlSecTmplSignatureCreateNsPref(doc, xmlSecTransformExclC14NId, xmlSecTransformRsaSha256Id,
                                                           NULL, BAD_CAST "ds");
    xmlAddChild(security, signature);
    snprintf(uri, sizeof uri, "#%s", id);
    xmlNodePtr reference = xmlSecTmplSignatureAddReference(signature, xmlSecTransformSha256Id, NULL, BAD_CAST uri, NULL);
    xmlSecTmplReferenceAddTransform(reference, xmlSecTransformExclC14NId);
    xmlNodePtr str = xmlNewChild(xmlSecTmplSignatureEnsureKeyInfo(signature, NULL), wsse,
                                 BAD_CAST "SecurityTokenReference", NULL);
    xmlNodePtr ref = xmlNewChild(str, wsse, BAD_CAST "Reference", NULL);
    snprintf(uri, sizeof uri, "#%s", token_id);
    xmlSetProp(ref, BAD_CAST "URI", BAD_CAST uri);
    xmlSetProp(ref, BAD_CAST "ValueType", X509V3);

    int ok = dsig_run(signature, found.key, 1);
    X509_free(found.cert);
    if (!ok)
    {
        snprintf(err, err_size, "signing the element with Id [%s] failed", id);
        return ERR_SIGN;
    }
    return 0;
}

static json_object *sign_soap(json_object *req, const options *o)
{
    const char *signers_json = member_str(req, "xml_signers");
    json_object *signers_doc = signers_json ? json_tokener_parse(signers_json) : NULL;
    json_object *signers = member(signers_doc, "xml_signers");
    if (!signers || !json_object_is_type(signers, json_type_array) || json_object_array_length(signers) == 0)
    {
        json_object_put(signers_doc);
        return fail(ERR_REQUEST, "no xml_signers in the request");
    }
    xmlDocPtr doc = read_soap(member_str(req, "contentB64"));
    if (!doc)
    {
        json_object_put(signers_doc);
        return fail(ERR_DATA, "contentB64 is not a base64 SOAP envelope");
    }
    char err[512] = "";
    int code = 0;
    for (size_t i = 0; code == 0 && i < json_object_array_length(signers); i++)
        code = sign_for(doc, json_object_array_get_idx(signers, i), o, err, sizeof err);
    json_object_put(signers_doc);
    if (code)
    {
        xmlFreeDoc(doc);
        return fail(code, "%s", err);
    }
    xmlChar *xml = NULL;
    int len = 0;
    xmlDocDumpMemory(doc, &xml, &len);
    xmlFreeDoc(doc);
    xmlChar *b64 = xmlSecBase64Encode(xml, (xmlSecSize)len, 0);
    xmlFree(xml);
    json_object *res = json_object_new_object();
    json_object_object_add(res, "sign_content", json_object_new_string((char *)b64));
    xmlFree(b64);
    return res;
}

/* The certificate that a signature's KeyInfo points at through its wsse:SecurityTokenReference. */
static X509 *signature_cert(xmlDocPtr doc, xmlNodePtr signature)
{
    xmlNodePtr info = xmlSecFindChild(signature, xmlSecNodeKeyInfo, xmlSecDSigNs);
    xmlNodePtr str = info ? xmlSecFindChild(info, BAD_CAST "SecurityTokenReference", WSSE_NS) : NULL;
    xmlNodePtr ref = str ? xmlSecFindChild(str, BAD_CAST "Reference", WSSE_NS) : NULL;
    xmlChar *uri = ref ? xmlGetProp(ref, BAD_CAST "URI") : NULL;
    xmlNodePtr token = uri && uri[0] == '#' ? element_by_id(doc, uri + 1) : NULL;
    xmlFree(uri);
    xmlChar *text = token ? xmlNodeGetContent(token) : NULL;
    size_t len = 0;
    unsigned char *der = text ? b64_decode((char *)text, &len) : NULL;
    xmlFree(text);
    const unsigned char *p = der;
    X509 *cert = der ? d2i_X509(NULL, &p, (long)len) : NULL;
    free(der);
    return cert;
}

static void collect_signatures(xmlNodePtr node, xmlNodePtr *found, size_t *count, size_t max)
{
    for (; node; node = node->next)
    {
        if (node->type != XML_ELEMENT_NODE)
            continue;
        if (xmlSecCheckNodeName(node, xmlSecNodeSignature, xmlSecDSigNs))
        {
            if (*count < max)
                found[(*count)++] = node;
        }
        else
            collect_signatures(node->children, found, count, max);
    }
}

static json_object *verify_soap(json_object *req, const options *o)
{
    xmlDocPtr doc = read_soap(member_str(req, "contentB64"));
    if (!doc)
        return fail(ERR_DATA, "contentB64 is not a base64 SOAP envelope");
    xmlNodePtr signatures[64];
    size_t count = 0;
    collect_signatures(xmlDocGetRootElement(doc), signatures, &count, 64);
    json_object *infos = json_object_new_array();
    for (size_t i = 0; i < count; i++)
    {
        X509 *cert = signature_cert(doc, signatures[i]);
        const char *err = NULL;
        int sgn_valid = 0, cert_ok = 0;
        if (!cert)
            err = "the signer's certificate is not found in the document";
        else
        {
            sgn_valid = dsig_run(signatures[i], X509_get_pubkey(cert), 0);
            cert_ok = cert_valid(cert, NULL, o, &err);
            if (!sgn_valid)
                err = "the signature does not match the signed data";
        }
        json_object_array_add(infos, sgn_info(cert, sgn_valid, cert_ok, err, NULL));
        X509_free(cert);
    }
    xmlFreeDoc(doc);
    return check_result(infos);
}

static void signing_time(CMS_SignerInfo *si, char *out, size_t size)
{
    out[0] = 0;
    int idx = CMS_signed_get_attr_by_NID(si, NID_pkcs9_signingTime, -1);
    ASN1_TYPE *value = idx >= 0 ? X509_ATTRIBUTE_get0_type(CMS_signed_get_attr(si, idx), 0) : NULL;
    struct tm tm;
    if (value && (value->type == V_ASN1_UTCTIME || value->type == V_ASN1_GENERALIZEDTIME) &&
        ASN1_TIME_to_tm(value->value.utctime, &tm))
        strftime(out, size, "%Y-%m-%dT%H:%M:%SZ", &tm);
}

static json_object *check_detached(json_object *req, const options *o)
{
    size_t content_len = 0, sign_len = 0;
    unsigned char *content = b64_decode(member_str(req, "content"), &content_len);
    unsigned char *sign = b64_decode(member_str(req, "sgn_content"), &sign_len);
    const unsigned char *p = sign;
    CMS_ContentInfo *cms = sign ? d2i_CMS_ContentInfo(NULL, &p, (long)sign_len) : NULL;
    free(sign);
    if (!content || !cms || OBJ_obj2nid(CMS_get0_type(cms)) != NID_pkcs7_signed)
    {
        free(content);
        CMS_ContentInfo_free(cms);
        return fail(ERR_DATA, "content or sgn_content is not base64 content and a CMS signature");
    }
    STACK_OF(X509) *certs = CMS_get1_certs(cms);
    CMS_set1_signers_certs(cms, NULL, 0);
    BIO *data = BIO_new_mem_buf(content, (int)content_len);
    BIO *chain = CMS_dataInit(cms, data);
    char buf[4096];
    while (chain && BIO_read(chain, buf, sizeof buf) > 0)
        ;
    json_object *infos = json_object_new_array();
    STACK_OF(CMS_SignerInfo) *signer_infos = CMS_get0_SignerInfos(cms);
    for (int i = 0; i < sk_CMS_SignerInfo_num(signer_infos); i++)
    {
        CMS_SignerInfo *si = sk_CMS_SignerInfo_value(signer_infos, i);
        X509 *cert = NULL;
        CMS_SignerInfo_get0_algs(si, NULL, &cert, NULL, NULL);
        const char *err = NULL;
        int sgn_valid = cert && chain && (CMS_signed_get_attr_count(si) < 0 || CMS_SignerInfo_verify(si) == 1) &&
                        CMS_SignerInfo_verify_content(si, chain) == 1;
        int cert_ok = cert && cert_valid(cert, certs, o, &err);
        if (!cert)
            err = "the signer's certificate is not in the signature";
        else if (!sgn_valid)
            err = "the signature does not match the content";
        char date[32];
        signing_time(si, date, sizeof date);
        json_object_array_add(infos, sgn_info(cert, sgn_valid, cert_ok, err, date));
    }
    while (chain && chain != data)
    {
        BIO *next = BIO_pop(chain);
        BIO_free(chain);
        chain = next;
    }
    BIO_free(data);
    sk_X509_pop_free(certs, X509_free);
    CMS_ContentInfo_free(cms);
    free(content);
    return check_result(infos);
}

EXPORT void universal_method(const unsigned char *json_in, int json_in_length, unsigned char **json_out,
                             int *json_out_length)
{
    pthread_once(&init_once, init_libs);
    json_tokener *tokener = json_tokener_new();
    json_object *req = json_tokener_parse_ex(tokener, (const char *)json_in, json_in_length);
    json_tokener_free(tokener);
    const char *method = member_str(req, "methodName");
    json_object *check_chain = member(req, "checkChainFlag"), *check_crl = member(req, "checkCRLFlag");
    options o = {check_chain && json_object_get_boolean(check_chain), check_crl && json_object_get_boolean(check_crl),
                 member_str(req, "storeName") ? member_str(req, "storeName") : "My"};

    json_object *res;
    if (!init_ok)
        res = fail(ERR_INIT, "xmlsec and OpenSSL failed to initialise");
    else if (!method)
        res = fail(ERR_REQUEST, "the request is not a JSON object with a methodName");
    else if (strcmp(method, "SignSoap") == 0)
        res = sign_soap(req, &o);
    else if (strcmp(method, "VerifySignatureSOAP") == 0)
        res = verify_soap(req, &o);
    else if (strcmp(method, "MrCheckSign") == 0)
        res = check_detached(req, &o);
    else
        res = fail(ERR_METHOD, "unknown method [%s]", method);

    const char *text = json_object_to_json_string_ext(res, JSON_C_TO_STRING_PLAIN);
    *json_out_length = (int)strlen(text);
    *json_out = malloc((size_t)*json_out_length + 1);
    memcpy(*json_out, text, (size_t)*json_out_length + 1);
    json_object_put(res);
    json_object_put(req);
}

EXPORT void free_buffer(unsigned char *buffer)
{
    free(buffer);
}

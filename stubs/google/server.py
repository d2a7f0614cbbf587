#!/usr/bin/env python3
"""STAND-IN for the two Google endpoints SideTranslate calls, served on 127.0.0.1.

It is not Google. /translate_a/single hands the text to Apertium (Debian's apertium-eng-spa:
English and Spanish only); /translate_tts hands it to espeak-ng and answers WAV instead of MP3.
Point AppSettings' ServiceBaseUrl at http://127.0.0.1:PORT to use it.

    python3 stubs/google/server.py [--port 8765]
"""
import argparse
import json
import re
import subprocess
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

APERTIUM_DATA = "/usr/share/apertium/apertium-eng-spa"
PAIRS = {("en", "es"): "eng-spa", ("es", "en"): "spa-eng"}
# Apertium's tags for the part of speech, in the words Google's dict entries use.
PARTS_OF_SPEECH = {
    "n": "noun", "np": "noun", "vblex": "verb", "vbser": "verb", "vbhaver": "verb", "vbmod": "verb",
    "adj": "adjective", "adv": "adverb", "pr": "preposition", "prn": "pronoun", "det": "article",
    "cnjcoo": "conjunction", "cnjsub": "conjunction", "cnjadv": "conjunction", "ij": "interjection",
    "num": "number",
}
VOICES = {"zh-CN": "cmn", "zh-TW": "cmn", "iw": "he", "jw": "jv"}


def run(command, text):
    return subprocess.run(command, input=text, capture_output=True, text=True, check=True).stdout


def translate(text, pair):
    """Apertium's translation; words it does not know keep a leading '*'."""
    return run(["apertium", pair], text).strip()


def unknown_words(translation):
    return len(re.findall(r"(?:^|\s)[*#@]", translation))


def detect(text):
    """The source language is the one whose direction leaves fewer unknown words, with that translation."""
    from_english = translate(text, "eng-spa")
    from_spanish = translate(text, "spa-eng")
    if unknown_words(from_spanish) < unknown_words(from_english):
        return "es", from_spanish
    return "en", from_english


def dictionary(word, pair):
    """Google's dict entries for one word: each part of speech with the target lemmas."""
    analyses = run(["lt-proc", f"{APERTIUM_DATA}/{pair}.automorf.bin"], word).strip()
    readings = analyses.strip("^$").split("/")[1:]
    lookups = "".join(f"^{reading}$ " for reading in readings if not reading.startswith("*"))
    if not lookups:
        return []
    entries = {}
    for unit in re.findall(r"\^([^$]*)\$", run(["lt-proc", "-b", f"{APERTIUM_DATA}/{pair}.autobil.bin"], lookups)):
        source, *targets = unit.split("/")
        tag = re.search(r"<([^>]+)>", source)
        pos = PARTS_OF_SPEECH.get(tag.group(1) if tag else "", tag.group(1) if tag else "")
        for target in targets:
            lemma = target.split("<", 1)[0]
            if lemma and not target.startswith(("@", "*")) and lemma not in entries.setdefault(pos, []):
                entries[pos].append(lemma)
    return [{"pos": pos, "terms": terms} for pos, terms in entries.items() if terms]


def translation_answer(text, target):
    source, translation = detect(text)
    if source == target:
        trans = text
    elif (source, target) in PAIRS:
        # The only pair from the detected language is the direction detect has already run.
        trans = re.sub(r"(?:^|(?<=\s))[*#@]", "", translation)
    else:
        return None
    answer = {"sentences": [{"trans": trans, "orig": text}], "src": source}
    if source != target and len(text.split()) == 1:
        entries = dictionary(text.strip(), PAIRS[source, target])
        if entries:
            answer["dict"] = entries
    return answer


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        query = {key: values[0] for key, values in parse_qs(url.query).items()}
        text, target = query.get("q", ""), query.get("tl", "")
        try:
            if url.path == "/translate_a/single":
                answer = translation_answer(text, target)
                if answer is None:
                    return self.send_error(400, f"no Apertium pair for {target}")
                self.reply("application/json; charset=utf-8", json.dumps(answer, ensure_ascii=False).encode())
            elif url.path == "/translate_tts":
                voice = VOICES.get(target, target)
                self.reply("audio/wav", subprocess.run(
                    ["espeak-ng", "-v", voice, "--stdout", text], capture_output=True, check=True).stdout)
            else:
                self.send_error(404)
        except subprocess.CalledProcessError as error:
            detail = error.stderr.decode("utf-8", "replace") if isinstance(error.stderr, bytes) else error.stderr
            self.send_error(400, (detail or "failed").strip()[:200])

    def reply(self, content_type, body):
        self.send_response(200)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8765)
    ThreadingHTTPServer(("127.0.0.1", parser.parse_args().port), Handler).serve_forever()

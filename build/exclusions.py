#!/usr/bin/env python3
"""Writes the Compile Remove block of VALBERA.csproj from a fixpt list (file<TAB>reason).
Lines whose reason starts with 'repeat of' or 'keep:' in the old block are kept as they are."""
import re, sys
proj = sys.argv[2] if len(sys.argv) > 2 else 'VALBERA.csproj'
s = open(proj).read()
def why(r):
    m = re.search(r"name '([^']+)' could not be found|name '([^']+)' does not exist|does not exist in the namespace '([^']+)'", r)
    uses = r.startswith('uses a file left out')
    if m and m.group(1): core = f"{m.group(1)} is missing"
    elif m and m.group(2): core = f"{m.group(2)} is missing"
    elif m: core = f"{m.group(3)} lacks a type it uses"
    else:
        m2 = re.search(r"'([^']+)' does not contain a definition for '([^']+)'", r)
        core = f"{m2.group(1)}.{m2.group(2)} is missing" if m2 else re.sub(r'^.*?(CS\d+: )', r'\1', r)
    core = core.replace('--', '-').replace('>', ')').replace('<', '(')
    return ("needs a file left out: " if uses else "") + core
kept = re.findall(r'    <!-- ((?:repeat of|keep:)[^\n]*) -->\n    <Compile Remove="([^"]+)" />\n', s)
keptfiles = {f for _, f in kept}
rows = [l.rstrip('\n').split('\t', 1) for l in open(sys.argv[1]) if '\t' in l]
out = ['  <!-- Files left out of the build: each does not compile yet (see README, "Left out of the build"). -->', '  <ItemGroup Label="Left out">']
for c, f in kept:
    out += [f'    <!-- {c} -->', f'    <Compile Remove="{f}" />']
for f, r in rows:
    if f in keptfiles: continue
    out += [f'    <!-- {why(r)} -->', f'    <Compile Remove="{f}" />']
out.append('  </ItemGroup>')
block = '\n'.join(out) + '\n'
s = re.sub(r'  <!-- Files left out of the build.*?</ItemGroup>\n', '', s, flags=re.S)
s = s.replace('  <Import Project="build/Excluded.props" />\n', '')
s = s.replace('</Project>', block + '</Project>')
open(proj, 'w').write(s)

# README's section "Left out of the build" is made from the Compile Remove lines of every project.
import glob, os
rows = []
for p in sorted(glob.glob('*.csproj') + glob.glob('*/*.csproj') + glob.glob('*/*/*.csproj')):
    if p.startswith('tests/'): continue
    txt = open(p).read()
    base = os.path.dirname(p)
    for c, f in re.findall(r'<!-- (.*?) -->\s*<Compile Remove="([^"]+)" />', txt):
        rows.append((os.path.normpath(os.path.join(base, f)), c, p))
if os.path.exists('README.md'):
    r = open('README.md').read()
    sec = ['## Left out of the build', '',
           'Each file below does not compile yet, or repeats a file that is built; it is removed in its project',
           'with a `<Compile Remove>` line that says why (`build/exclusions.py` writes this list from the projects).',
           f'{len(rows)} files in all.', '']
    sec += [f'- `{f}` ({p}): {c}' for f, c, p in rows]
    r = re.sub(r'## Left out of the build\n.*?(?=\n## |\Z)', '\n'.join(sec) + '\n', r, flags=re.S)
    open('README.md', 'w').write(r)

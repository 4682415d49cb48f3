#!/usr/bin/env bash
# Packs the stand-in sample map's files into stubs/SampleMap/sample.w3x with smpq.
set -e
cd "$(dirname "$0")"
rm -f sample.w3x
smpq -c -M 1 -q sample.w3x war3map.j war3map.wts
